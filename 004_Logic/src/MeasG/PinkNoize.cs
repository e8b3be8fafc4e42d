/*
 * Builds pink noise by shaping a spectrum and transforming it to the time domain. Bin magnitudes
 * fall as 1/√f with random phases, and the upper bins mirror the lower ones as conjugates so the
 * time signal comes out real. The result is then scaled to a peak of 1.
 */
using System;
using Model.Model2504;

namespace Logic.MeasG
{
    /// <summary>
    /// ピンクノイズ（振幅 1/√f、位相ランダム）の時間波形。最大振幅1
    /// </summary>
    public static class PinkNoize
    {
        public static Complex[] Create(SamplingRate samplingRate, int fftPoint)
        {
            Random r = new Random();
            Complex[] waveOnF = new Complex[fftPoint];
            // The DC bin stays zero, which avoids computing 1/√0.
            waveOnF[0] = new Complex();
            for (int i = 1; i <= fftPoint / 2; i++)
            {
                // For example, bin 1 at 48000 Hz with 8 points is 6000 Hz.
                double f = i * samplingRate.Value / fftPoint;
                waveOnF[i] = Complex.GetComplex(1 / Math.Sqrt(f), 2 * Math.PI * r.NextDouble());
            }
            for (int i = fftPoint / 2 + 1; i < fftPoint; i++)
            {
                waveOnF[i] = waveOnF[fftPoint - i].CreateHukusoKyoyaku();
            }

            ComplexWave wave = new ComplexWave(fftPoint);
            wave.SetWaveFrequency(waveOnF);
            Complex[] waveOnT = wave.GetWaveOnTime();
            double max = 0;
            foreach (Complex c in waveOnT)
            {
                max = Math.Max(max, Math.Abs(c.R));
            }
            foreach (Complex c in waveOnT)
            {
                c.R /= max;
                c.I = 0;
            }
            return waveOnT;
        }
    }
}
