/*
 * Builds one column-oriented CSV in static memory. CreateAndAddFirstColumn starts a fresh table
 * with a label column, each AddWaveTime appends one column for a TSP time wave, and Save
 * transposes the columns into rows. The table, the file name and IsEnable are static and shared by
 * every caller. A run is therefore SetFileName and CreateAndAddFirstColumn, then AddWaveTime as
 * often as needed, then Save. Nothing is recorded or written while IsEnable is false.
 */
using Logic.Tsp;
using Model;
using Model.Model2504;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Logic
{
    public static class DebugTextWriter2
    {
        public static bool IsEnable = false;

        private static List<List<string>> allColumn = new List<List<string>>();
        private static string fileName;
        private static string filePath { get => @".\DebugTextData\" + DateTime.Now.ToString("yyMMdd_HHmmss") + "_" + fileName; }
        /// <summary>
        /// Only sets the name. Unlike CreateAndAddFirstColumn, it does not reset the table.
        /// </summary>
        public static void SetFileName(string input)
        {
            fileName = input;
        }
        public static void Save()
        {
            if (IsEnable)
            {
                using (var writer = new System.IO.StreamWriter(
                    filePath, false, Encoding.UTF8))
                {
                    int colCnt = allColumn.Count;
                    // The row count comes from the first column, so Save needs
                    // CreateAndAddFirstColumn to have run; an empty table throws here. Every later
                    // column must be at least as long, which holds when all columns were built
                    // with the same FftPoint.
                    int rowCnt = allColumn[0].Count;
                    StringBuilder sb = new StringBuilder();
                    for (int row = 0; row < rowCnt; row++)
                    {
                        for (int col = 0; col < colCnt; col++)
                        {
                            // Every cell, including the last one in a row, is followed by a comma.
                            sb.Append(allColumn[col][row].ToString()).Append(",");
                        }
                        sb.Append(Environment.NewLine);
                    }

                    writer.Write(sb.ToString());

                }
            }

        }

        /// <summary>
        /// Same computation as DebugTextWriter.calcCrestFactor: the mean of |max| and |min| of the
        /// real parts, the RMS of the real parts, and their ratio.
        /// </summary>
        private static void calcCrestFactor(Complex[] timeWave, out double minmax2, out double rms, out double cf)
        {
            double min = double.PositiveInfinity;
            double max = double.NegativeInfinity;
            double sum = 0;

            for (int i = 0; i < timeWave.Length; i++)
            {
                sum += Math.Pow(timeWave[i].R, 2);
                if (timeWave[i].R < min)
                {
                    min = timeWave[i].R;
                }

                if (max < timeWave[i].R)
                {
                    max = timeWave[i].R;
                }
            }

            minmax2 = (Math.Abs(max) + Math.Abs(min)) / 2;
            rms = Math.Sqrt(sum / timeWave.Length);
            cf = minmax2 / rms;
        }

        public static void CreateAndAddFirstColumn(TspParameter param)
        {
            if(IsEnable)
            {
                var minmax2 = "minmax2";
                var rms = "RMS";
                var cf = "CF";
                var tab = " ";

                List<string> firstColumn = new List<string>();
                firstColumn.Add("自然数M");
                firstColumn.Add(minmax2);
                firstColumn.Add(rms);
                firstColumn.Add(cf);
                firstColumn.Add(tab);
                // Five label rows are followed by one index per FFT point, giving 5 + FftPoint
                // rows; with FftPoint 8 that is 13 rows.
                for (int i = 0; i < param.FftPoint; i++)
                {
                    firstColumn.Add(i.ToString());
                }

                // Replaces the table, discarding any columns added since the previous call.
                allColumn = new List<List<string>>();
                allColumn.Add(firstColumn);

            }

        }

        internal static void AddWaveTime(TspParameter param, Complex[] tspOnT)
        {
            if(IsEnable)
            {
                // The column header is MParameter times its gain. The fifth row repeats it with an
                // "m:" prefix.
                var m = param.MParameter * param.MParameterGain;

                double minmax2, rms, cf;
                calcCrestFactor(tspOnT, out minmax2, out rms, out cf);

                List<string> column = new List<string>();
                column.Add(m.ToString());
                column.Add(minmax2.ToString());
                column.Add(rms.ToString());
                column.Add(cf.ToString());
                column.Add("m:" + m.ToString());
                // Reads tspOnT[0] through tspOnT[FftPoint - 1], so the wave must hold at least
                // FftPoint samples.
                for (int i = 0; i < param.FftPoint; i++)
                {
                    column.Add(tspOnT[i].R.ToString());
                }
                allColumn.Add(column);

            }
        }
    }
}
