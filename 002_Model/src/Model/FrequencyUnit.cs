/*
 * A frequency unit: its name and its factor into hertz. ToString writes the name that Parse reads.
 */
using System;

namespace Model
{
    /// <summary>
    /// 周波数単位クラス。
    /// </summary>
    public class FrequencyUnit
    {
        public static readonly FrequencyUnit Hz = new FrequencyUnit("Hz", 1);
        public static readonly FrequencyUnit kHz = new FrequencyUnit("kHz", 1000);

        private readonly string name;

        /// <summary>
        /// Hzへの換算係数
        /// </summary>
        public double Coefficient { get; }

        private FrequencyUnit(string name, double coefficient)
        {
            this.name = name;
            Coefficient = coefficient;
        }

        public override string ToString()
        {
            return name;
        }

        public static FrequencyUnit Parse(string s)
        {
            if (s == Hz.name) return Hz;
            if (s == kHz.name) return kHz;
            throw new ArgumentException("不正な周波数単位:" + s);
        }
    }
}
