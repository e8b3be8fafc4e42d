/*
 * Loads one column of a CSV as a squared impulse response, then writes 16 backward-integrated
 * decay curves in dB, each stopped at a different length, side by side to a new CSV. Load must run
 * before Calc, because Calc reads impulse2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Model;
namespace Logic.MeasG
{
    public class ReverbTimeFile
    {
        private double[] impulse2;

        public void Load(string filePath, int length, int column)
        {
            using (StreamReader streamReader = new StreamReader(filePath, ConstValues.DefaultEncoding))
            {
                string[] lines = streamReader.ReadToEnd().Split('\n');
                impulse2 = new double[length];
                for (int i = 0; i < length; i++)
                {
                    string[] cells = lines[i + 1].Trim().Split(',');
                    double value = double.Parse(cells[column]);
                    impulse2[i] = System.Math.Pow(value, 2.0);
                }
            }
        }

        public void Calc(string filePath)
        {
            StringBuilder stringBuilder = new StringBuilder("n,");
            List<double[]> curves = new List<double[]>();
            for (int i = 0; i < 16; i++)
            {
                // Stop points at 1/16, 2/16, ... and the full length. For example, 1600 samples
                // give 100, 200, ... 1600.
                int stopLength = (i + 1) * impulse2.Length / 16;
                curves.Add(calc(stopLength));
                stringBuilder.Append("_" + stopLength.ToString()).Append(",");
            }
            stringBuilder.AppendLine();
            for (int j = 0; j < impulse2.Length; j++)
            {
                stringBuilder.Append(j.ToString()).Append(",");
                for (int k = 0; k < 16; k++)
                {
                    // Shorter curves leave empty cells below their end.
                    if (j < curves[k].Length)
                    {
                        stringBuilder.Append(curves[k][j]);
                    }
                    stringBuilder.Append(",");
                }
                stringBuilder.AppendLine();
            }
            using (StreamWriter streamWriter = new StreamWriter(filePath, false, ConstValues.DefaultEncoding))
            {
                streamWriter.Write(stringBuilder.ToString());
            }
        }

        private double[] calc(int stopLength)
        {
            double[] energy = new double[stopLength];
            double total = 0.0;
            // Running sum from the end, so entry i holds the energy from i to stopLength-1, and
            // total ends as the whole energy. The first dB value is therefore 0.
            for (int i = 0; i < energy.Length; i++)
            {
                int index = energy.Length - 1 - i;
                total += impulse2[index];
                energy[index] = total;
            }
            double[] decayDb = new double[energy.Length];
            for (int j = 0; j < energy.Length; j++)
            {
                decayDb[j] = 10.0 * System.Math.Log10(energy[j] / total);
            }
            return decayDb;
        }
    }
}
