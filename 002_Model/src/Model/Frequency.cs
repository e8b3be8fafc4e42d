/*
 * Holds one frequency in hertz plus a display unit. Setters convert into hertz by the unit's
 * Coefficient, and getters and ToString divide by it. Parse reads the "value unit" form that
 * ToString writes. Changing Unit alone changes only how the stored hertz value is shown.
 */
using System;

namespace Model
{
    /// <summary>
    /// 周波数クラス。周波数値と単位を持つ。
    /// </summary>
    public class Frequency
    {
        /// <summary>
        /// The single stored value; every unit view is computed from it.
        /// </summary>
        private double frequencyValueHz;

        public FrequencyUnit Unit
        {
            get
            {
                return unit;
            }
            set
            {
                // Only the display unit changes: 1500 Hz shown in a unit with Coefficient 1000
                // reads 1.5.
                unit = value;
            }
        }
        private FrequencyUnit unit = FrequencyUnit.Hz;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Frequency()
        {
            SetFrequency(0, FrequencyUnit.Hz);
        }

        /// <summary>
        /// コンストラクタ。指定したunit,valueで初期化する。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        public Frequency(double value, FrequencyUnit unit)
        {
            SetFrequency(value, unit);
        }

        /// <summary>
        /// 指定した周波数と単位をセットする。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        public void SetFrequency(double value, FrequencyUnit unit)
        {
            // Converts to hertz at once: 2.5 with a Coefficient of 1000 stores 2500.
            frequencyValueHz = value * unit.Coefficient;
            this.unit = unit;
        }

        /// <summary>
        /// 指定した単位毎の周波数を取得。
        /// </summary>
        /// <returns></returns>
        public double GetFrequency(FrequencyUnit unit)
        {
            return frequencyValueHz / unit.Coefficient;
        }

        /// <summary>
        /// (保持単位)毎の周波数値を返す
        /// </summary>
        /// <returns></returns>
        public double GetValueOnUnit()
        {
            return frequencyValueHz / unit.Coefficient;
        }

        /// <summary>
        /// 周波数(hz)を取得する。
        /// </summary>
        /// <returns></returns>
        public double GetValueOnHz()
        {
            return frequencyValueHz;
        }

        /// <summary>
        /// 周波数(hz)を書き換える。
        /// </summary>
        /// <returns></returns>
        public void SetValueOnHz(double valueHz)
        {
            // Replaces the hertz value and keeps the current unit.
            frequencyValueHz = valueHz;
        }



        public override string ToString()
        {
            return (frequencyValueHz / unit.Coefficient).ToString() + " " + unit.ToString();
        }

        /// <summary>
        /// format文字列で単位毎の周波数を取得する。
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public string ToString(string format)
        {
            // format applies to the number only; the unit name is appended after a space.
            return (frequencyValueHz / unit.Coefficient).ToString(format) + " " + unit.ToString();
        }



        public static Frequency Parse(string s)
        {
            try
            {
                // Expects the number and unit split by one space. A missing part, a number that
                // fails double.Parse, or a unit that FrequencyUnit.Parse rejects all end as an
                // ArgumentException with the cause inside.
                var parts = s.Split(' ');
                var value = double.Parse(parts[0]);
                FrequencyUnit unit = FrequencyUnit.Parse(parts[1]);
                return new Frequency(value, unit);
            }
            catch (Exception e)
            {
                throw new ArgumentException("不正な周波数文字列", e);
            }
        }

        public Frequency DeepCopy()
        {
            return new Frequency(GetValueOnUnit(), this.unit);
        }
    }
}
