/*
 * Reduces a set of multimeter readings, and the codes sent for them, to average, maximum, minimum
 * and standard deviation. It then formats these as comma-joined text for output files.
 */
using System;
using System.Linq;
using System.Text;

namespace Model
{
    public class RawCalData
    {
        public double CodeAverage;
        public double CodeMax;
        public double CodeMin;
        public double CodeStdev;

        public double MeasAverage;
        public double MeasMax;
        public double MeasMin;
        public double MeasStdev;

        /// <summary>
        /// A single code stands for every reading, so its average, max and min are the code itself
        /// and its deviation is 0. An empty meas array makes the LINQ Average throw
        /// InvalidOperationException.
        /// </summary>
        public RawCalData(int code, double[] meas)
        {
            CodeAverage = code;
            CodeMax = code;
            CodeMin = code;
            CodeStdev = 0;

            MeasAverage = meas.Average();
            MeasMax = meas.Max();
            MeasMin = meas.Min();
            MeasStdev = calcStdev(meas);
        }

        /// <summary>
        /// Codes and readings are summarised separately, so the two arrays need not be the same
        /// length.
        /// </summary>
        public RawCalData(double[] code,double[] meas)
        {
            CodeAverage = code.Average();
            CodeMax = code.Max();
            CodeMin = code.Min();
            CodeStdev = calcStdev(code);

            MeasAverage = meas.Average();
            MeasMax = meas.Max();
            MeasMin = meas.Min();
            MeasStdev = calcStdev(meas);
        }

        /// <summary>
        /// Short form with the code average only. Like GetStringLine2, it ends with a trailing
        /// comma.
        /// </summary>
        public string GetStringLine1()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(CodeAverage.ToString()).Append(",");
            sb.Append(MeasAverage.ToString()).Append(",");
            sb.Append(MeasMax.ToString()).Append(",");
            sb.Append(MeasMin.ToString()).Append(",");
            sb.Append(MeasStdev.ToString()).Append(",");
            return sb.ToString();
        }

        public string GetStringLine2()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(CodeAverage.ToString()).Append(",");
            sb.Append(CodeMax.ToString()).Append(",");
            sb.Append(CodeMin.ToString()).Append(",");
            sb.Append(CodeStdev.ToString()).Append(",");
            sb.Append(MeasAverage.ToString()).Append(",");
            sb.Append(MeasMax.ToString()).Append(",");
            sb.Append(MeasMin.ToString()).Append(",");
            sb.Append(MeasStdev.ToString()).Append(",");
            return sb.ToString();
        }


        /// <summary>
        /// Population deviation, dividing by the count rather than count - 1. Readings 1 and 3 give
        /// average 2, a squared sum of 2, variance 1 and a result of 1.
        /// </summary>
        private double calcStdev(double[] meas)
        {
            double average = meas.Average();
            double variance = 0.0;
            for (int i = 0; i < meas.Length; i++)
            {
                variance += Math.Pow(meas[i] - average, 2);
            }
            return Math.Sqrt(variance / meas.Length);
        }
    }
}
