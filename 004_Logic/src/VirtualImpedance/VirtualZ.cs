/*
 * Gives offline measurement a frequency response as a ComplexWave. LowPass1 computes a first-order
 * low-pass for each FFT bin. VgFromImpuls1 wraps an impulse stored earlier by Set.
 */
using Model.Model2504;

namespace Logic.VirtualImpedance
{
    /// <summary>
    /// オフライン測定用の仮想インピーダンス（伝達関数）。B = A × Z として使う。
    /// </summary>
    public abstract class VirtualZ
    {
        public abstract ComplexWave GetComplexWave(int fftPoint, SamplingRate fs);
    }

    /// <summary>
    /// 1次ローパス H(f) = 1 / (1 + j f/fc)
    /// </summary>
    public class LowPass1 : VirtualZ
    {
        private double cutOffHz;

        public LowPass1(double cutOffHz)
        {
            this.cutOffHz = cutOffHz;
        }

        public override ComplexWave GetComplexWave(int fftPoint, SamplingRate fs)
        {
            Complex[] h = new Complex[fftPoint];
            for (int i = 0; i < h.Length; i++)
            {
                // N/2より上は負の周波数（複素共役）
                int n = i <= fftPoint / 2 ? i : i - fftPoint;
                // x is the signed bin frequency over the cutoff. For fftPoint 8, fs 8000 and fc
                // 1000, i = 6 gives n = −2 and x = −2.
                double x = n * fs.Value / fftPoint / cutOffHz;
                // 1/(1+jx) expands to (1 − jx)/(1+x²). For x = −2 this gives (0.2, 0.4), the
                // conjugate of bin 2's (0.2, −0.4).
                h[i] = new Complex(1 / (1 + x * x), -x / (1 + x * x));
            }
            ComplexWave wave = new ComplexWave(fftPoint);
            wave.SetWaveFrequency(h);
            return wave;
        }
    }

    /// <summary>
    /// インパルス応答（G波形の時間軸）から作る仮想インピーダンス
    /// </summary>
    public class VgFromImpuls1 : VirtualZ
    {
        private double[] impulse;

        public void Set(int fftPoint, SamplingRate fs, double[] impulse)
        {
            this.impulse = impulse;
        }

        public override ComplexWave GetComplexWave(int fftPoint, SamplingRate fs)
        {
            // Set must run first, because the wave is built from the stored impulse array.
            return new ComplexWave(impulse);
        }
    }
}
