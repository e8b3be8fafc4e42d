/*
 * Collects CSV text lines in memory and writes them to a timestamped file in the DebugTextData
 * folder under the working directory. It also has static helpers that dump TSP spectra, TSP time
 * waves and plain double lists. Each static helper does nothing unless the shared IsEnable flag is
 * set. When it is set, the helper creates a writer, adds header lines from the TspParameter, adds
 * one row per sample and calls Save once. The time-wave dumps also compute the mean of the
 * absolute extremes, the RMS and their ratio through calcCrestFactor, and write these into the
 * header.
 */
using Logic.WelmeNia;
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
    public class DebugTextWriter
    {
        /// <summary>
        /// Process-wide switch read only by the static helpers. The instance Save writes whether or
        /// not it is set.
        /// </summary>
        public static bool IsEnable;

        private string fileName;
        /// <summary>
        /// Evaluated on every access, so the timestamp is the moment Save opens the file. It has
        /// one-second resolution, so two saves of the same fileName within one second open the same
        /// path, and the later one overwrites the earlier because the writer does not append. The
        /// folder must already exist, or StreamWriter throws.
        /// </summary>
        private string filePath { get => @".\DebugTextData\" + DateTime.Now.ToString("yyMMdd_HHmmss") + "_" + fileName; }
        /// <summary>
        /// Lines are never cleared, so a second Save rewrites everything added so far.
        /// </summary>
        List<string> lines = new List<string>();

        public DebugTextWriter(string fileName)
        {
            this.fileName = fileName;
        }

        public void AddLine(string line)
        {
            this.lines.Add(line);
        }
        public void Save()
        {
            using (var writer = new System.IO.StreamWriter(
                filePath, false, Encoding.UTF8))
            {
                StringBuilder sb = new StringBuilder();
                foreach (var line in this.lines)
                {
                    // Every line, including the last, ends with Environment.NewLine.
                    sb.Append(line).Append(Environment.NewLine);
                }

                writer.Write(sb.ToString());

            }
        }

        internal static void SaveWaveFrequency(string addName, TspParameter parameter, Complex[] tspOnF)
        {
            if (IsEnable)
            {
                DebugTextWriter dtw = new DebugTextWriter("TSP（周波数）_" + addName + "_" + parameter.Comment + ".csv");
                dtw.AddLine(parameter.FileName);
                dtw.AddLine("FS," + parameter.SamplingRate);
                dtw.AddLine("FFT数," + parameter.FftPoint);
                dtw.AddLine("コメント," + parameter.Comment);
                dtw.AddLine("No,freq,ABS[dB],ABS,POWER,phase,allphase, Re,Im");

                // Magnitudes are written in dB relative to 0.5. An abs of 0.5 gives 0 dB, 0.05
                // gives -20 dB, and 0 gives negative infinity.
                double referenceAmplitude = 0.5;
                for (int i = 0; i < tspOnF.Length; i++)
                {

                    var dB = 20 * Math.Log10(tspOnF[i].abs / referenceAmplitude);
                    // Column 2 is the bin index times UnitFrequency. The remaining columns come
                    // straight from the Complex members named in the header.
                    dtw.AddLine(i + ","
                        + (i * parameter.UnitFrequency) + ","
                        + dB + ","
                        + tspOnF[i].abs + ","
                        + tspOnF[i].GetPower() + ","
                        + tspOnF[i].GetPhase() + ","
                        + tspOnF[i].getPhaseNormal() + ","
                        + tspOnF[i].R + ","
                        + tspOnF[i].I
                        );
                }

                dtw.Save();
            }
        }

        internal static void SaveWaveTime(string addName, TspParameter parameter, Complex[] tspOnT)
        {
            if (IsEnable)
            {
                double minmax2, rms, cf;
                calcCrestFactor(tspOnT, out minmax2, out rms, out cf);

                DebugTextWriter dtw = new DebugTextWriter("TSP（時間）_" + addName + "_" + parameter.Comment + ".csv");
                dtw.AddLine(parameter.FileName);
                dtw.AddLine("FS," + parameter.SamplingRate);
                dtw.AddLine("FFT数," + parameter.FftPoint);
                dtw.AddLine("BIN," + parameter.LowCofPoint + "<= n <=" + parameter.HighCofPoint);
                dtw.AddLine("M," + parameter.MParameter);
                dtw.AddLine("M係数," + parameter.MParameterGain);

                dtw.AddLine("minmax2," + minmax2);
                dtw.AddLine("RMS," + rms);
                dtw.AddLine("クレストファクタ," + cf);

                dtw.AddLine("コメント," + parameter.Comment);
                dtw.AddLine("No,時間,振幅");

                // Sample spacing in seconds. With a SamplingRate value of 48000, row 3 is at 3 /
                // 48000 = 6.25e-5 s. Only the real part is written.
                double unit_time = 1.0 / parameter.SamplingRate.Value;
                for (int i = 0; i < tspOnT.Length; i++)
                {

                    dtw.AddLine(i + ","
                        + (unit_time * i) + ","
                        + tspOnT[i].R
                        );
                }

                dtw.Save();
            }
        }

        /// <summary>
        /// Same header and file name as SaveWaveTime, but each row also carries the imaginary part
        /// and ends with a comma. Calling both for the same addName and Comment within one second
        /// leaves only the later file.
        /// </summary>
        internal static void SaveWaveTime2(string addName, TspParameter parameter, Complex[] tspOnT)
        {
            if (IsEnable)
            {
                double minmax2, rms, cf;
                calcCrestFactor(tspOnT, out minmax2, out rms, out cf);

                DebugTextWriter dtw = new DebugTextWriter("TSP（時間）_" + addName + "_" + parameter.Comment + ".csv");
                dtw.AddLine(parameter.FileName);
                dtw.AddLine("FS," + parameter.SamplingRate);
                dtw.AddLine("FFT数," + parameter.FftPoint);
                dtw.AddLine("BIN," + parameter.LowCofPoint + "<= n <=" + parameter.HighCofPoint);
                dtw.AddLine("M," + parameter.MParameter);
                dtw.AddLine("M係数," + parameter.MParameterGain);

                dtw.AddLine("minmax2," + minmax2);
                dtw.AddLine("RMS," + rms);
                dtw.AddLine("クレストファクタ," + cf);

                dtw.AddLine("コメント," + parameter.Comment);
                dtw.AddLine("No,時間,振幅");

                double unit_time = 1.0 / parameter.SamplingRate.Value;
                for (int i = 0; i < tspOnT.Length; i++)
                {

                    dtw.AddLine(i + ","
                        + (unit_time * i) + ","
                        + tspOnT[i].R + ","
                        + tspOnT[i].I + ","
                        );
                }

                dtw.Save();
            }
        }
        /// <summary>
        /// Overload that passes an empty addName, which leaves two consecutive underscores in the
        /// file name.
        /// </summary>
        internal static void SaveWaveTime(TspParameter parameter, Complex[] tspOnT)
        {
            SaveWaveTime("", parameter, tspOnT);
        }

        /// <summary>
        /// Scans the real parts once to get the sum of squares, the minimum and the maximum.
        /// minmax2 is the mean of |max| and |min|, rms is the root mean square, and cf is their
        /// ratio. Example: real parts 1, -3, 2 give minmax2 = (2 + 3) / 2 = 2.5, rms = sqrt(14 / 3)
        /// ≈ 2.160 and cf ≈ 1.157. An empty array leaves min and max at their infinities, so
        /// minmax2 is infinite and rms is NaN.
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

        internal static void SaveDoubleData(string fileName, List<double> data)
        {
            if (IsEnable)
            {
                DebugTextWriter dtw = new DebugTextWriter(fileName);
                dtw.AddLine("No,値");

                for(int i = 0; i < data.Count; i++)
                {

                    // Each row ends with a comma after the value.
                    dtw.AddLine(i + ","
                        + data[i] + ","
                        );
                }
                dtw.Save();

            }
        }

        internal static void SavePhaseData(string fileName, List<double> data)
        {
            if (IsEnable)
            {
                DebugTextWriter dtw = new DebugTextWriter(fileName);
                dtw.AddLine("No,元位相,補正位相");

                for (int i = 0; i < data.Count; i++)
                {
                    // The third column holds whatever PhaseUtil.GetAtanPhase returns for the raw
                    // value, written beside it.
                    var pAtan = PhaseUtil.GetAtanPhase(data[i]);
                    dtw.AddLine(i + ","
                        + data[i] + ","
                        + pAtan + ","
                        );
                }
                dtw.Save();

            }
        }
    }
}
