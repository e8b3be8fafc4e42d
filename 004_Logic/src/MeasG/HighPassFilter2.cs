/*
 * Does the same as HighPassFilter, but with the cut-off at 40 Hz. The constructor builds a
 * square-root gain ramp over the bins below the cut-off. Calc scales each of those bins and its
 * mirror in the spectrum of the input, then returns the time signal. The FFT size that ComplexWave
 * uses must match fftPoint.
 */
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
            double unitFrequency = samplingRate.Value / fftPoint;
            double cutOffHz = 40.0;
            // With 10 Hz bins, cutOffPoint is 4 and the gains are 0, 0.5, 0.707 and 0.866. Higher
            // bins pass unchanged. A bin spacing above 40 Hz leaves the ramp empty.
            int cutOffPoint = (int)(cutOffHz / unitFrequency);
            for (int i = 0; i < cutOffPoint; i++)
            {
                filter.Add(System.Math.Pow((double)i / cutOffPoint, 0.5));
            }
        }

        internal double[] Calc(double[] input)
        {
            ComplexWave complexWave = new ComplexWave(input);
            Complex[] waveOnFreuency = complexWave.GetWaveOnFreuency();
            for (int i = 0; i < filter.Count; i++)
            {
                double gain = filter[i];
                waveOnFreuency[i].R *= gain;
                waveOnFreuency[i].I *= gain;
                // Mirror index N-i keeps the spectrum symmetric. At i = 0 it is bin 0 again.
                waveOnFreuency[(waveOnFreuency.Length - i) % waveOnFreuency.Length].R *= gain;
                waveOnFreuency[(waveOnFreuency.Length - i) % waveOnFreuency.Length].I *= gain;
            }
            complexWave.SetWaveFrequency(waveOnFreuency);
            return complexWave.GetDoubleArrayOnTime();
        }
    }
}
