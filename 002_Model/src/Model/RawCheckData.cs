/*
 * Summarises a set of measurements against a reference value and renders the result as a
 * comma-terminated CSV fragment.
 */
using System;
using System.Linq;
using System.Text;

namespace Model
{
    public class RawCheckData
    {
        public double Value; //真の値。あるいは基準となる設定値
        public double MeasAverage; //計測値平均値
        public double MeasMax; //計測値最大
        public double MeasMin; //計測値最小
        public double MeasStdev; //計測値標準偏差

        /// <summary>
        /// meas must be non-empty, because LINQ Average, Max and Min throw on an empty array.
        /// </summary>
        public RawCheckData(double value, double[] meas)
        {
            this.Value = value;
            this.MeasAverage = meas.Average();
            this.MeasMax = meas.Max();
            this.MeasMin = meas.Min();
            this.MeasStdev = calcStdev(meas);
        }

        /// <summary>
        /// CSV形式で出力する文字列。"1,2,3,"で終端するので各メソッド間で体裁を揃えてほしい
        /// 1行目は常にRawLineなので、このメソッドが基準となる
        /// </summary>
        /// <returns>CSVのれコード行</returns>
        public string GetStringLine1()
        {
            // Writes five fields, each followed by a comma, e.g. "10,2,3,1,1," for value 10 and
            // measurements {1,3}, in the current culture's number format.
            StringBuilder sb = new StringBuilder();
            sb.Append(Value.ToString()).Append(",");
            sb.Append(MeasAverage.ToString()).Append(",");
            sb.Append(MeasMax.ToString()).Append(",");
            sb.Append(MeasMin.ToString()).Append(",");
            sb.Append(MeasStdev.ToString()).Append(",");

            return sb.ToString();
        }

        private double calcStdev(double[] meas)
        {
            double avr = meas.Average();
            double total = 0;
            for (int i = 0; i < meas.Length; i++)
            {
                total = total + Math.Pow(meas[i] - avr, 2.0);
            }

            // Population deviation, dividing by N rather than N-1: {1,3} has mean 2 and gives
            // sqrt((1+1)/2) = 1.
            return Math.Sqrt(total / meas.Length);
        }
    }
}
