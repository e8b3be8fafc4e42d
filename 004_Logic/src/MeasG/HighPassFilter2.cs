using System;
using System.Collections.Generic;
using Model.Model2504;
namespace Logic.MeasG
{
    public class HighPassFilter2
    {
        private List<double> filter = new List<double>();

        public HighPassFilter2(SamplingRate samplingRate, int fftPoint)
        {
            double num = samplingRate.Value / (double)fftPoint;
            double num2 = 40.0;
            int num3 = (int)(num2 / num);
            for (int i = 0; i < num3; i++)
            {
                filter.Add(System.Math.Pow((double)i / (double)num3, 0.5));
            }
        }

        internal double[] Calc(double[] input)
        {
            ComplexWave complexWave = new ComplexWave(input);
            Complex[] waveOnFreuency = complexWave.GetWaveOnFreuency();
            for (int i = 0; i < filter.Count; i++)
            {
                double num = filter[i];
                waveOnFreuency[i].R *= num;
                waveOnFreuency[i].I *= num;
                waveOnFreuency[(waveOnFreuency.Length - i) % waveOnFreuency.Length].R *= num;
                waveOnFreuency[(waveOnFreuency.Length - i) % waveOnFreuency.Length].I *= num;
            }
            complexWave.SetWaveFrequency(waveOnFreuency);
            double[] doubleArrayOnTime = complexWave.GetDoubleArrayOnTime();
            return doubleArrayOnTime;
        }
    }
}
