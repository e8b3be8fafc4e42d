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
                string[] array = streamReader.ReadToEnd().Split(new char[]
                {
                    '\n'
                });
                impulse2 = new double[length];
                for (int i = 0; i < length; i++)
                {
                    string[] array2 = array[i + 1].Trim().Split(new char[]
                    {
                        ','
                    });
                    double num = double.Parse(array2[column]);
                    impulse2[i] = System.Math.Pow(num, 2.0);
                }
            }
        }

        public void Calc(string filePath)
        {
            StringBuilder stringBuilder = new StringBuilder("n,");
            List<double[]> list = new List<double[]>();
            for (int i = 0; i < 16; i++)
            {
                int stopLength = (i + 1) * impulse2.Length / 16;
                double[] item = calc(stopLength);
                list.Add(item);
                stringBuilder.Append("_" + stopLength.ToString()).Append(",");
            }
            stringBuilder.AppendLine();
            for (int j = 0; j < impulse2.Length; j++)
            {
                stringBuilder.Append(j.ToString()).Append(",");
                for (int k = 0; k < 16; k++)
                {
                    if (j < list[k].Length)
                    {
                        stringBuilder.Append(list[k][j]);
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
            double[] array = new double[stopLength];
            double num = 0.0;
            for (int i = 0; i < array.Length; i++)
            {
                int num2 = array.Length - 1 - i;
                num += impulse2[num2];
                array[num2] = num;
            }
            double[] array2 = new double[array.Length];
            for (int j = 0; j < array.Length; j++)
            {
                array2[j] = 10.0 * System.Math.Log10(array[j] / num);
            }
            return array2;
        }
    }
}
