/*
 * Calibrates impedance readings against a known resistor. CalcCalValue turns a measurement of that
 * resistor into one real scale factor, and the two Cal overloads multiply impedance data by it.
 * Save and Load keep the factor with its name, comment, resistance and timestamp in a small CSV
 * whose row order both sides rely on.
 */
using Model;
using System;
using System.IO;
using System.Text;

namespace Logic.MeasSpeakerZ
{
    public class CalibrationR : AbstractCalibration
    {
        public override string GetFileName(string name, string comment){
            return "R" + this.TrueR.ToString() + "Ω_" + name + "_" + comment + "_" + this.DateTimeMeasTrueR.ToString("yyMMdd_HHmmss") + ".csv";
        }

        public const string FileHeader = "R補正ファイル";
        /// <summary>
        /// Stays 1.0 until CalcCalValue or Load runs, so Cal leaves data unchanged before that.
        /// </summary>
        double calValue = 1.0;//TrueR/測定値。１ｋHzで計算

        public CalibrationR(string name, string comment)
        {
            this.Name = name;
            this.Comment = comment;
        }

        public void SetNameComment(string name, string comment)
        {
            this.Name = name;
            this.Comment = comment;
        }
        
        public override void CalcCalValue(double trueR, Complex[] measTrueR, double samplingRate, int fftPoints)
        {
            this.TrueR = trueR;

            // Averages magnitude over the bins from 1 kHz up to, but not including, 2 kHz. For
            // example, fs 48000 and 4096 points give bins 85 to 169. An average of 0.5 with trueR
            // 8 gives calValue 16.
            double delta = samplingRate / fftPoints;
            int pos = (int)(1000.0 / delta);
            int pos2 = (int)(2000.0 / delta);
            int count = pos2 - pos;
            double sum = 0.0;
            for (int i = pos; i < pos + count; i++)
            {
                sum += measTrueR[i].abs/count;
            }

            calValue = trueR / sum;

            DateTimeMeasTrueR = DateTime.Now;
        }

        public Complex[] Cal(Complex[] measZ)
        {
            var result = new Complex[measZ.Length];
            for (int i = 0; i < result.Length; i++)
            {
                // Each element is scaled by the real factor, so its phase is unchanged.
                result[i] = new Complex(calValue * measZ[i].R, calValue * measZ[i].I);
            }
            return result;
        }

        public override ComplexWave Cal(ComplexWave input)
        {
            Complex[] srcTf = input.GetWaveOnFreuency();
            Complex[] tf = new Complex[srcTf.Length];
            int len = srcTf.Length;  //2k以上はキャリブレーションに使わず複素共役で補う。
            // Scales bins 0 to len/2 and then rebuilds the upper half as conjugates of the lower
            // half. For example, with len 8, bins 0 to 4 are scaled, and 5, 6 and 7 are the
            // conjugates of 3, 2 and 1.
            for (int i = 0; i <= len / 2; i++)
            {
                tf[i] = new Complex(calValue * srcTf[i].R, calValue * srcTf[i].I);
            }
            for (int i = 1; i < len / 2; i++)
            {
                tf[len / 2 + i] = tf[len / 2 - i].CreateHukusoKyoyaku();
            }
            var result = new ComplexWave(len);
            result.SetWaveFrequency(tf);
            return result;
        }

        public override void Save(string path)
        {
            // FileName comes from the base class and is joined to the path with a backslash.
            string file_name = path + "\\" + this.FileName;

            StringBuilder sb = new StringBuilder();
            // Row layout: 0 header, 1 Name, 2 Comment, 3 TrueR, 4 DateTimeMeasTrueR, 5 CalValue.
            // Load reads column 1 of rows 1 to 5, so the two must stay in step.
            sb.AppendLine(FileHeader);
            sb.AppendLine("Name," + this.Name);
            sb.AppendLine("Comment," + this.Comment);
            sb.AppendLine("TrueR," + this.TrueR.ToString());
            sb.AppendLine("DateTimeMeasTrueR," + DateTimeMeasTrueR.ToString());
            sb.AppendLine("CalValue," + this.calValue.ToString());

            using (StreamWriter sw = new StreamWriter(file_name, false, Encoding.UTF8))
            {
                sw.Write(sb.ToString());
            }
        }

        public static CalibrationR Load(string fileName)
        {
            // The comparison is case-sensitive, so a ".CSV" file returns null.
            if (Path.GetExtension(fileName) != ".csv")
            {
                return null;
            }
            try
            {
                CalibrationR cd = new CalibrationR("dmy", "dmy");

                using (var sr = new StreamReader(fileName, Encoding.UTF8))
                {
                    var text = sr.ReadToEnd();
                    var lines = text.Split('\n');

                    cd.Name = getCell(lines, 1, 1);
                    cd.Comment = getCell(lines, 2, 1);
                    cd.TrueR = getDouble(lines, 3, 1);
                    cd.DateTimeMeasTrueR = getDateTime(lines, 4, 1);
                    cd.calValue = getDouble(lines, 5, 1);

                }

                return cd;
            }
            catch (Exception)
            {
                // Any failure while reading or parsing yields null rather than a partly filled
                // object.
                return null;
            }
        }
        
        internal static string getCell(string[] lines, int r, int c)
        {
            string[] words = lines[r].Split(',');
            // Removes the '\r' left when CRLF text is split on '\n'.
            return words[c].TrimEnd('\r');
        }

        internal static int getInt(string[] lines, int r, int c)
        {
           string word = getCell(lines, r, c);
           return int.Parse(word);
        }

        internal static double getDouble(string[] lines, int r, int c)
        {
            string word = getCell(lines, r, c);
            return double.Parse(word);
        }

        internal static DateTime getDateTime(string[] lines, int r, int c)
        {
            string word = getCell(lines, r, c);
            return DateTime.Parse(word);
        }

        /// <summary>
        /// Reads the real and imaginary parts from two columns of the same row.
        /// </summary>
        internal static Complex getComplex(string[] lines, int r, int c1, int c2)
        {
            Complex result = new Complex();
            result.R = getDouble(lines, r, c1);
            result.I = getDouble(lines, r, c2);
            return result;
        }
    }
}
