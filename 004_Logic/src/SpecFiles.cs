/*
 * Formats measured amplitude spectra as tab-separated text, either copied to the clipboard or
 * saved in ConstValues.DefaultEncoding under Data\Meas beside the executable. SpecFile2 writes two
 * spectra side by side, and SpecFile writes one spectrum with amplitude and power_ columns. Both
 * headers report the FFT point count as twice the spectrum length. VrmsPerRootHzCal converts an AD
 * amplitude to Vrms per root hertz, using a frequency resolution and window factor set beforehand.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Model.Model2504;
using Model;
using static Model.WindowFunctions;

namespace Logic
{
    public class SpecFile2
    {
        Spectrum spectrumA;
        Spectrum spectrumB;

        public string Directory
        {
            // The path ends with a backslash, so GetFileFullPath simply appends the file name.
            get
            {
                return Application.StartupPath + @"\Data\Meas\";
            }
        }
        public string GetFileFullPath(string fileName)
        {
            return Directory + fileName;
        }
        public DateTime DateTime { get; protected set; } = DateTime.Now;

        public SpecFile2(DateTime dateTime, Spectrum specA, Spectrum specB)
        {
            this.DateTime = dateTime;
            this.spectrumA = specA;
            this.spectrumB = specB;
        }

        private string getCsvText()
        {
            var sb = new StringBuilder();
            string delimiter = "\t";
            SamplingRate samplingRate = this.spectrumA.SamplingRate;
            // Reports twice spectrumB's length as the FFT point count, so 2048 entries give 4096.
            // The sampling rate comes from spectrumA.
            int fftPoint = 2 * spectrumB.Length;
            sb.AppendLine("振幅スペクトルファイル");
            sb.Append("測定日時").Append(delimiter).AppendLine(this.DateTime.ToString());
            sb.Append("サンプリング周波数").Append(delimiter).AppendLine(samplingRate.ToString());
            sb.Append("FFTポイント数").Append(delimiter).AppendLine(fftPoint.ToString());

            sb.AppendLine();

            sb.Append("No").Append(delimiter)
                .Append("周波数[Hz]").Append(delimiter)
                .Append("振幅A[a.u.]").Append(delimiter)
                .Append("振幅B[a.u.]")
                ;
            sb.AppendLine();

            // Rows follow spectrumA's length and take frequencies from spectrumA alone, so
            // spectrumB needs at least as many entries. Each row ends with a trailing tab.
            for (int i = 0; i < spectrumA.Length; i++)
            {
                sb.Append(i.ToString()).Append(delimiter);
                sb.Append(spectrumA[i].frequency.ToString()).Append(delimiter);
                sb.Append(spectrumA[i].amplitude.ToString()).Append(delimiter);
                sb.Append(spectrumB[i].amplitude.ToString()).Append(delimiter);
                sb.AppendLine();
            }
            return sb.ToString();
        }

        public void CopyToClipBoard()
        {
            Clipboard.SetDataObject(getCsvText());
        }

        public void Save(string fileName)
        {
            // The false argument overwrites any existing file of that name.
            using (StreamWriter sw = new StreamWriter(GetFileFullPath(fileName), false, ConstValues.DefaultEncoding))
            {
                sw.Write(getCsvText());
            }
        }
    }

    public class VrmsPerRootHzCal
    {
        public double FreqResolution
        {
            get; private set;
        } = 1;
        public double WindowKeisu
        {
            get; private set;
        } = 1;

        /// <summary>
        /// Resolution is the sampling rate divided by the FFT points; for example, 1048576 Hz over
        /// 1024 points gives 1024 Hz per bin.
        /// </summary>
        public void SetParam(SamplingRate samplingRate, int FftPoint)
        {
            FreqResolution = samplingRate.Value / FftPoint;
        }

        public void SetParam(WindowEnum window)
        {
            switch (window)
            {
                case WindowEnum.FlatTop:
                    WindowKeisu = 3.6714;
                    break;
                // Any window other than FlatTop falls back to 1, the value used with no window.
                case WindowEnum.NoWindow:
                default:
                    WindowKeisu = 1;
                    break;
            }
        }
        /// <summary>
        /// For example, a resolution of 4 Hz with FlatTop gives √(4·3.6714) ≈ 3.83, so 1 Vrms
        /// becomes about 0.26 Vrms/√Hz.
        /// </summary>
        public double Cal(double adValue)
        {
            double power = ConstValues.Model2504Level.GetVrms(adValue);
            // 周波数分解能に窓の係数(等価雑音帯域)を掛けた帯域幅で、1Hzあたりに直す
            return power / Math.Sqrt(FreqResolution * WindowKeisu);
        }
    }

    public class SpecFile
    {
        Spectrum spectrum;

        public string Directory
        {
            get
            {
                return Application.StartupPath + @"\Data\Meas\";
            }
        }


        public string GetFileFullPath(string fileName)
        {
            return Directory + fileName;
        }

        public DateTime DateTime { get; protected set; } = DateTime.Now;


        public SpecFile(DateTime dateTime, Spectrum spec)
        {
            this.DateTime = dateTime;
            this.spectrum = spec;
        }

        private string getCsvText()
        {
            var sb = new StringBuilder();
            string delimiter = "\t";
            SamplingRate samplingRate = this.spectrum.SamplingRate;
            // Same rule as SpecFile2: the point count is twice the spectrum length.
            int fftPoint = 2 * spectrum.Length;
            sb.AppendLine("振幅スペクトルファイル");
            sb.Append("測定日時").Append(delimiter).AppendLine(this.DateTime.ToString());
            sb.Append("サンプリング周波数").Append(delimiter).AppendLine(samplingRate.ToString());
            sb.Append("FFTポイント数").Append(delimiter).AppendLine(fftPoint.ToString());

            sb.AppendLine();

            sb.Append("No").Append(delimiter)
                .Append("周波数[Hz]").Append(delimiter)
                .Append("振幅[a.u.]").Append(delimiter)
                .Append("振幅[Vrms/√Hz]")
                ;
            sb.AppendLine();

            for (int i = 0; i < spectrum.Length; i++)
            {
                sb.Append(i.ToString()).Append(delimiter);
                sb.Append(spectrum[i].frequency.ToString()).Append(delimiter);
                sb.Append(spectrum[i].amplitude.ToString()).Append(delimiter);
                // The power_ column is written under the Vrms/√Hz header.
                sb.Append(spectrum[i].power_.ToString()).Append(delimiter);
                sb.AppendLine();
            }
            return sb.ToString();
        }

        public void CopyToClipBoard()
        {
            Clipboard.SetDataObject(getCsvText());
        }

        public void Save(string fileName)
        {
            using (StreamWriter sw = new StreamWriter(GetFileFullPath(fileName), false, ConstValues.DefaultEncoding))
            {
                sw.Write(getCsvText());
            }
        }
    }
}
