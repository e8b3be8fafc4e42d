/*
 * Holds the settings for generating and evaluating a TSP measurement and turns them into FFT-bin
 * indices. FftPoint = 2^FftPointBit and UnitFrequency = SamplingRate / FftPoint. Each cutoff
 * Frequency becomes a bin by rounding its Hz value divided by UnitFrequency. Saving and loading go
 * through the nested TspParameterXml class, which holds the sampling rate and frequencies as
 * strings written with ToString and read back with Parse.
 */
using Model;
using Model.Model2504;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Logic.Tsp
{
    public class TspParameter
    {
        public enum TspType
        {
            Default, // (128)×(4/N^2)πn^2
            Custum1, // m・(n/f1)^2
            Custum2 // (m)・2πn^2/N   ※(FftPoint/2)のとき、位相を0にする
        }
        public string Comment;
        /// <summary>
        /// Exponent of the FFT length; 16 gives FftPoint = 65536.
        /// </summary>
        public int FftPointBit;
        /// <summary>
        /// Multiplied by MParameterGain before use, and the TSP phase grows with it.
        /// </summary>
        public double MParameter;
        /// <summary>
        /// Samples by which the generated wave is rotated to the right; must lie within
        /// 0..FftPoint.
        /// </summary>
        public int TimeShift;
        public bool IsPowerFilterOn;
        /// <summary>
        /// Peak of the real part of the generated time wave after scaling.
        /// </summary>
        public double Amplitude;
        public SamplingRate SamplingRate;
        public Frequency HighCof;
        public Frequency LowCof;
        private bool isStraghtTime; //普通にスタートする。
        public double MParameterGain;
        public string FileName;
        /// <summary>
        /// With this set, the power filter removes the Brirotro band, default 1–2 kHz, from the
        /// excitation, and CancelForBrirotro keeps that band alone.
        /// </summary>
        public bool IsEnableBrirotro = false;
        public Frequency BrirotroHighCof = new Frequency(2, FrequencyUnit.kHz);
        public Frequency BrirotroLowCof = new Frequency(1, FrequencyUnit.kHz);
        public bool IsStraightTime
        {
            get
            {
                return isStraghtTime;
            }
            set
            {
                isStraghtTime = value;
            }
        }

        /// <summary>
        /// 20·log10(PowerByOne): the default 1 gives 0 dB, and 0 gives negative infinity.
        /// </summary>
        public double PowerByOneDb
        {
            get
            {
                return 20 * Math.Log10(PowerByOne);
            }
        }
        /// <summary>
        /// Set by the TSP generator to the largest bin magnitude of the final wave.
        /// </summary>
        public double PowerByOne = 1;
        public TspParameter.TspType Type = TspParameter.TspType.Default;
        /// <summary>
        /// Used instead of the TSP sweep when IsManualFrequency is true; ManualFrequencyPoints
        /// treats null as an empty list.
        /// </summary>
        public List<Frequency> ManualFrequency;
        public bool IsManualWaveOnTime;
        /// <summary>
        /// Read as-is when IsManualWaveOnTime is true; needs at least FftPoint entries.
        /// </summary>
        public double[] ManualWaveOnTime;

        /// <summary>
        /// Defaults: 65536 points, TimeShift 8192 (one eighth of that length), LowCof 0 Hz and the
        /// power filter off.
        /// </summary>
        public TspParameter()
        {
            Comment = "";
            FileName = "未設定";
            FftPointBit = 16;
            SamplingRate = SamplingRate.GetDefault();
            HighCof = new Frequency(10 + 0.61/1000, FrequencyUnit.kHz);
            LowCof = new Frequency(0, FrequencyUnit.Hz);
            MParameter = 127992;
            MParameterGain = 0.9;
            TimeShift = 8192;
            Amplitude = 1.0;
        }

        public TspParameter(string fileName) : this()
        {
            FileName = fileName;
        }

        public override string ToString()
        {
            return this.FileName + " \t" + GetFeatureString();
        }

        /// <summary>
        /// round(Hz / UnitFrequency). At 48000 Hz and 65536 points UnitFrequency ≈ 0.7324 Hz, so 1
        /// kHz becomes bin round(1365.33) = 1365. Math.Round sends exact halves to the even
        /// integer.
        /// </summary>
        public int LowCofPoint
        {
            get
            {
                return (int)Math.Round((this.LowCof.GetValueOnHz() / this.UnitFrequency));
            }
        }

        public int HighCofPoint
        {
            get
            {
                return (int)Math.Round((this.HighCof.GetValueOnHz() / this.UnitFrequency));
            }
        }

        public int BandpassLowCofPoint
        {
            get
            {
                return (int)Math.Round((this.BrirotroLowCof.GetValueOnHz() / this.UnitFrequency));
            }
        }

        public int BandpassHighCofPoint
        {
            get
            {
                return (int)Math.Round((this.BrirotroHighCof.GetValueOnHz() / this.UnitFrequency));
            }
        }

        /// <summary>
        /// Built fresh on each access. Frequencies that round to the same bin stay as repeated
        /// entries.
        /// </summary>
        public List<int> ManualFrequencyPoints
        {
            get
            {
                List<int> points = new List<int>();
                if (this.ManualFrequency != null)
                {
                    for (int i = 0; i < this.ManualFrequency.Count; i++)
                    {
                        int p = (int)Math.Round((this.ManualFrequency[i].GetValueOnHz() / this.UnitFrequency));
                        points.Add(p);
                    }
                }
                return points;
            }
        }
        /// <summary>
        /// Bin spacing in Hz; it is also the frequency resolution that GetFeatureString prints.
        /// </summary>
        public double UnitFrequency
        {
            get
            {
                return this.SamplingRate.Value / this.FftPoint;
            }
        }

        /// <summary>
        /// Duration of one FftPoint-sample wave, e.g. 65536 / 48000 ≈ 1.365 s; SignalTime returns
        /// the same value.
        /// </summary>
        public double TspTimeLength
        {
            get
            {
                return this.FftPoint / this.SamplingRate.Value;
            }
        }

        public int FftPoint
        {
            get
            {
                return (int)Math.Pow(2, FftPointBit);
            }
        }


        public double SignalTime
        {
            get
            {
                return this.FftPoint / this.SamplingRate.Value;
            }
        }

        /// <summary>
        /// Flat XML form of the parameter. It leaves out Comment, PowerByOne, IsManualFrequency,
        /// ManualFrequency, IsManualWaveOnTime and ManualWaveOnTime, so LoadFromXml keeps those as
        /// they were on the target object.
        /// </summary>
        [Serializable()]
        [XmlType("TspParameter")]
        public class TspParameterXml
        {
            [XmlElement("FftPointBit")]
            public int FftPointBit;
            [XmlElement("MParameter")]
            public double MParameter;
            [XmlElement("MParameterGain")]
            public double MParameterGain;
            [XmlElement("TimeShift")]
            public int TimeShift;
            [XmlElement("IsPowerFilterOn")]
            public bool IsPowerFilterOn;
            [XmlElement("Amplitude")]
            public double Amplitude;
            [XmlElement("SamplingRate")]
            public string SamplingRateName;
            [XmlElement("HighCof")]
            public string HighCofName;
            [XmlElement("LowCof")]
            public string LowCofName;
            [XmlElement("IsStraight")]
            public bool IsStraight;
            [XmlElement("Name")]
            public string Name;

            [XmlElement("IsEnableBrirotro")]
            public bool IsEnableBrirotro;
            [XmlElement("BrirotroHighCof")]
            public string BrirotroHighCofName;
            [XmlElement("BrirotroLowCof")]
            public string BrirotroLowCofName;
            [XmlElement("Type")]
            public TspParameter.TspType Type;


            public void SetForSerialize(TspParameter input)
            {
                this.FftPointBit = input.FftPointBit;
                this.MParameter = input.MParameter;
                this.MParameterGain = input.MParameterGain;
                this.TimeShift = input.TimeShift;
                this.IsPowerFilterOn = input.IsPowerFilterOn;
                this.Amplitude = input.Amplitude;
                this.SamplingRateName = input.SamplingRate.ToString();
                this.HighCofName = input.HighCof.ToString();
                this.LowCofName = input.LowCof.ToString();
                this.IsStraight = input.IsStraightTime;
                this.Name = input.FileName;

                this.IsEnableBrirotro = input.IsEnableBrirotro;
                this.BrirotroHighCofName = input.BrirotroHighCof.ToString();
                this.BrirotroLowCofName = input.BrirotroLowCof.ToString();
                this.Type = input.Type;

            }

            /// <summary>
            /// Copies the stored values into input and rebuilds the sampling rate and frequencies
            /// by parsing the strings that SetForSerialize wrote.
            /// </summary>
            public void GetForDeserialize(TspParameter input)
            {
                input.FftPointBit = this.FftPointBit;
                input.MParameter = this.MParameter;
                input.MParameterGain = this.MParameterGain;
                input.TimeShift = this.TimeShift;
                input.IsPowerFilterOn = this.IsPowerFilterOn;
                input.Amplitude = this.Amplitude;

                input.SamplingRate = SamplingRate.Parse(this.SamplingRateName);
                input.HighCof = Frequency.Parse(this.HighCofName);
                input.LowCof = Frequency.Parse(this.LowCofName);

                input.IsStraightTime = this.IsStraight;
                input.FileName = this.Name;

                input.IsEnableBrirotro = this.IsEnableBrirotro;
                input.BrirotroHighCof = Frequency.Parse(this.BrirotroHighCofName);
                input.BrirotroLowCof = Frequency.Parse(this.BrirotroLowCofName);
                input.Type = this.Type;
            }

        }

        /// <summary>
        /// Serializes to copyFileName first, then copies that file over fileName, replacing an
        /// existing one, so both paths hold the same content. LoadFromXml reads with the same
        /// Encoding.Default.
        /// </summary>
        public void SaveToXml(string fileName, string copyFileName)
        {
            TspParameter.TspParameterXml content = new TspParameter.TspParameterXml();
            content.SetForSerialize(this);

            XmlSerializer serializer = new XmlSerializer(typeof(TspParameter.TspParameterXml));

            using (StreamWriter writer = new StreamWriter(copyFileName, false, System.Text.Encoding.Default))
            {
                serializer.Serialize(writer, content);
            }
            File.Copy(copyFileName, fileName, true);
        }

        /// <summary>
        /// Overwrites only the persisted fields of this instance. An element absent from the file
        /// leaves its field at the type default (0, false, null or TspType.Default) before it is
        /// copied over.
        /// </summary>
        public void LoadFromXml(string fileName)
        {
            TspParameter.TspParameterXml content;

            XmlSerializer serializer = new XmlSerializer(typeof(TspParameter.TspParameterXml));
            using (StreamReader reader = new StreamReader(fileName, System.Text.Encoding.Default))
            {
                content = (TspParameter.TspParameterXml)serializer.Deserialize(reader);
            }
            content.GetForDeserialize(this);
        }


        public bool IsManualFrequency { get; set; }

        /// <summary>
        /// Length is 2^FftPointBit / SamplingRate seconds, shown in msec below one second, and the
        /// resolution is its inverse. For example, 65536 points at 48000 Hz give "1.365sec" and 0.7
        /// Hz.
        /// </summary>
        public string GetFeatureString()
        {
            double signalLength = 1 / this.SamplingRate.Value * Math.Pow(2, FftPointBit);
            string sl = null;
            if (signalLength < 1)
            {
                sl = (signalLength * 1000).ToString("0.000") + "msec";
            }
            else
            {
                sl = signalLength.ToString("0.000") + "sec";
            }
            double f = 1 / signalLength;
            Frequency f0 =
                new Frequency(
                    1 / signalLength, FrequencyUnit.Hz);
            string ans = "Fs:" + this.SamplingRate.ToString() + ",   帯域：" + this.LowCof.ToString("0.0") + "～" + this.HighCof.ToString("0.0") + ",   FFT:" + this.FftPointBit.ToString() + "bit,   時間長:" + 
                sl + ",\u3000\u3000"

                + "周波数分解能：" + f0.ToString("0.0") ;

            return ans;
        }


        /// <summary>
        /// Changes only the in-memory name, which ToString and the next SaveToXml use.
        /// </summary>
        public void EditFileName(string newFileName)
        {
            this.FileName = newFileName;
        }
    }
}
