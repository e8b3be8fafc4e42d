/*
 * For each AddWaveTime call, records M times its gain together with the real and imaginary parts
 * of the wave's first sample. Save writes these as one CSV row each under a header. SetFileName
 * both names the file and empties the three parallel lists, so it starts a new series. IsEnable
 * gates both recording and writing.
 */
using Logic.Tsp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Logic
{
    public static class DebugTextWriter3
    {
        public static bool IsEnable = false;
        private static string fileName;
        private static string filePath { get => @".\DebugTextData\" + DateTime.Now.ToString("yyMMdd_HHmmss") + "_" + fileName; }

        /// <summary>
        /// Three parallel lists kept at equal length by AddWaveTime. Save indexes all three by the
        /// count of mList.
        /// </summary>
        private static List<double> mList = new List<double>();
        private static List<double> imValueList = new List<double>();
        private static List<double> reValueList = new List<double>();
        public static void SetFileName(string input)
        {
            fileName = input;
            mList = new List<double>();
            imValueList = new List<double>();
            reValueList = new List<double>();
        }

        public static void Save()
        {
            if (IsEnable)
            {
                using (var writer = new System.IO.StreamWriter(
                    filePath, false, Encoding.UTF8))
                {
                    StringBuilder sb = new StringBuilder("自然数m,実数値,虚数値");
                    sb.Append(Environment.NewLine);
                    for(int i=0;i<mList.Count;i++)
                    {
                        sb.Append(mList[i].ToString()).Append(",");
                        sb.Append(reValueList[i].ToString()).Append(",");
                        // Each row ends with a comma after the imaginary value.
                        sb.Append(imValueList[i].ToString()).Append(",");
                        sb.Append(Environment.NewLine);
                    }

                    writer.Write(sb.ToString());

                }
            }

        }
        internal static void AddWaveTime(TspParameter param, Complex[] tspOnT)
        {
            if (IsEnable)
            {
                var m = param.MParameter * param.MParameterGain;
                mList.Add(m);

                reValueList.Add(tspOnT[0].R);
                imValueList.Add(tspOnT[0].I);

            }
        }
    }
}
