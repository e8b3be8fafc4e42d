/*
 * Holds one signal of fftPoint samples in both time and frequency form, converting between them
 * lazily with the FftOld created in the constructor. Two timestamps record which form was written
 * last. Setters and in-place scaling stamp the written form with the current time and reset the
 * other to DateTime.MinValue. Getters run a forward or inverse transform only when the form they
 * return is the older one. Subtraction, Multiply and ParallelDivision combine two waves bin by bin
 * on the lower half-spectrum, rebuild the upper half by mirroring, and return a new wave set in
 * the frequency domain.
 */
using System;
using System.Threading.Tasks;
using Model;

namespace Logic
{
    public class ComplexWave
    {
        /// <summary>
        /// Static and shared by all instances; each call to Backup overwrites it.
        /// </summary>
        public static ComplexWave BackupWave;
        private Complex[] waveT;
        private Complex[] waveF;

        /// <summary>
        /// Whichever stamp is later marks the authoritative form, and equal stamps mean no
        /// transform runs. With only the length constructor, both stamps stay at their default and
        /// both arrays stay null until a setter runs.
        /// </summary>
        private DateTime lastUpdateDateTime;
        private DateTime lastUpdateDateFrequency;

        private int fftPoint;
        FftOld fft;

        public int Length { get { return fftPoint; } }

        public ComplexWave(int length)
        {
            this.fftPoint = length;
            this.fft = new FftOld(length);
        }

        /// <summary>
        /// Samples become real parts. Stamping only the time side makes the first frequency request
        /// run the FFT.
        /// </summary>
        public ComplexWave(double[] measA) : this(measA.Length)
        {
            waveT = new Complex[fftPoint];
            for (int i = 0; i < fftPoint; i++)
            {
                waveT[i] = new Complex(measA[i], 0);
            }
            lastUpdateDateTime = DateTime.Now;
        }

        public ComplexWave(Complex[] measA) : this(measA.Length)
        {
            waveT = new Complex[fftPoint];
            for (int i = 0; i < fftPoint; i++)
            {
                // Copies each element, so later in-place changes to the caller's array and to this
                // wave stay separate.
                waveT[i] = new Complex(measA[i]);
            }
            lastUpdateDateTime = DateTime.Now;
        }

        /// <summary>
        /// Returns the internal array, not a copy. Editing its elements changes this wave without
        /// touching the timestamps.
        /// </summary>
        public Complex[] GetWaveOnTime()
        {
            updateForGettingWaveT();
            return waveT;
        }

        public double[] GetDoubleArrayOnTime()
        {
            updateForGettingWaveT();
            // Keeps only the real parts; imaginary parts are dropped.
            double[] output = new double[waveT.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = waveT[i].R;
            }
            return output;
        }

        public Complex[] GetWaveOnFreuency()
        {
            updateForGettingWaveF();
            return waveF;
        }

        public Spectrum GetSpectrum(Tsp.TspParameter param)
        {
            // waveF is brought up to date before Spectrum is built from this wave.
            updateForGettingWaveF();
            return new Spectrum(this, param);
        }


        public void SetWaveFrequency(Complex[] inputs)
        {
            // The array is stored by reference. Setting the time stamp to MinValue forces the next
            // time-domain read to run the inverse FFT.
            if (fftPoint != inputs.Length) throw new ArgumentException("FFTポイント数が異なる");
            this.waveF = inputs;
            lastUpdateDateFrequency = DateTime.Now;
            lastUpdateDateTime = DateTime.MinValue;
        }

        public void SetWaveTime(Complex[] inputs)
        {
            if (fftPoint != inputs.Length) throw new ArgumentException("FFTポイント数が異なる");
            this.waveT = inputs;
            lastUpdateDateTime = DateTime.Now;
            lastUpdateDateFrequency = DateTime.MinValue;
        }

        public void SetWaveTime(double[] inputs)
        {
            // The length check happens in the Complex[] overload this calls.
            Complex[] cInp = new Complex[inputs.Length];
            for (int i = 0; i < inputs.Length; i++)
            {
                cInp[i] = new Complex(inputs[i], 0);
            }
            this.SetWaveTime(cInp);
        }

        /// <summary>
        /// Converts whichever form is stale, in either direction. The getters use the one-direction
        /// variants below instead.
        /// </summary>
        private void update()
        {
            var time = DateTime.Now;

            if (lastUpdateDateFrequency < lastUpdateDateTime)
            {
                waveF = fft.ExeFft(this.waveT);
                lastUpdateDateFrequency = time;
                lastUpdateDateTime = time;
                return;
            }

            if (lastUpdateDateTime < lastUpdateDateFrequency)
            {
                waveT = fft.ExeIfft(this.waveF);
                lastUpdateDateFrequency = time;
                lastUpdateDateTime = time;
                return;
            }
        }

        /// <summary>
        /// Sets both stamps to the same time, so the two forms count as in sync until the next
        /// write.
        /// </summary>
        private void updateForGettingWaveF()
        {
            var time = DateTime.Now;

            if (lastUpdateDateFrequency < lastUpdateDateTime)
            {
                waveF = fft.ExeFft(this.waveT);
                lastUpdateDateFrequency = time;
                lastUpdateDateTime = time;
            }
        }

        private void updateForGettingWaveT()
        {
            var time = DateTime.Now;

            if (lastUpdateDateTime < lastUpdateDateFrequency)
            {
                waveT = fft.ExeIfft(this.waveF);
                lastUpdateDateFrequency = time;
                lastUpdateDateTime = time;
            }
        }

        public static ComplexWave Subtraction(ComplexWave waveA, ComplexWave waveB)
        {
            if (waveA.Length != waveB.Length) throw new ArgumentException("FFTポイントの異なる信号の割り算は不可");

            var fftPoint = waveA.Length;
            Complex[] answer = new Complex[fftPoint];
            var aWave = waveA.GetWaveOnFreuency();
            var bWave = waveB.GetWaveOnFreuency();
            // Bins 0 through fftPoint/2 are computed directly.
            for (int i = 0; i <= answer.Length / 2; i++)
            {
                answer[i] = new Complex(aWave[i].R - bWave[i].R, aWave[i].I - bWave[i].I);
            }
            // The upper bins are conjugates of their mirror bins, the Hermitian symmetry of a real
            // signal's spectrum. For example, with fftPoint 8 the loop sets bin 5 = conj(3), 6 =
            // conj(2) and 7 = conj(1).
            for (int i = 1; i < fftPoint / 2; i++)
            {
                answer[fftPoint / 2 + i] = answer[fftPoint / 2 - i].CreateHukusoKyoyaku();
            }

            ComplexWave output = new ComplexWave(fftPoint);
            output.SetWaveFrequency(answer);

            return output;
        }

        public static ComplexWave Multiply(ComplexWave input1, ComplexWave input2)
        {
            if (input1.Length != input2.Length) throw new ArgumentException("FFTポイントの異なる信号の割り算は不可");

            var fftPoint = input1.Length;
            Complex[] answer = new Complex[fftPoint];
            var firstWave = input1.GetWaveOnFreuency();
            var secondWave = input2.GetWaveOnFreuency();
            // Same half-spectrum-then-mirror scheme as Subtraction, with the complex product per
            // bin.
            for (int i = 0; i <= answer.Length / 2; i++)
            {
                double re = firstWave[i].R * secondWave[i].R - firstWave[i].I * secondWave[i].I;
                double im = firstWave[i].R * secondWave[i].I + firstWave[i].I * secondWave[i].R;
                answer[i] = new Complex(re, im);
            }
            for (int i = 1; i < fftPoint / 2; i++)
            {
                answer[fftPoint / 2 + i] = new Complex(answer[fftPoint / 2 - i].R, -1 * answer[fftPoint / 2 - i].I);
            }

            ComplexWave output = new ComplexWave(fftPoint);
            output.SetWaveFrequency(answer);

            return output;
        }

        public static ComplexWave ParallelDivision(ComplexWave nemerator, ComplexWave denominator)
        {
            if (nemerator.Length != denominator.Length)
                throw new ArgumentException("FFTポイントの異なる信号の割り算は不可");

            var fftPoint = nemerator.Length;
            Complex[] answer = new Complex[fftPoint];
            var nWave = nemerator.GetWaveOnFreuency();
            var dWave = denominator.GetWaveOnFreuency();
            // Each iteration writes only its own index, so bins can run in parallel. A bin whose
            // denominator has zero magnitude gives NaN or infinity.
            Parallel.For(0, answer.Length / 2 + 1, i =>
            {
                double denominatorR = Math.Pow(dWave[i].R, 2) + Math.Pow(dWave[i].I, 2);
                double re = (nWave[i].R * dWave[i].R + nWave[i].I * dWave[i].I) / denominatorR;
                double im = (nWave[i].I * dWave[i].R - nWave[i].R * dWave[i].I) / denominatorR;
                answer[i] = new Complex(re, im);
            });
            // Runs only after the first Parallel.For has completed every iteration. It reads bins
            // 1 through fftPoint/2-1, which are all filled by then.
            Parallel.For(1, fftPoint / 2, i =>
            {
                // With IsEnableHukusoKyoyaku false, the upper half copies the mirror bins
                // unchanged instead of conjugating them.
                if (!ConstValues.IsEnableHukusoKyoyaku)
                {
                    answer[fftPoint / 2 + i] = new Complex(answer[fftPoint / 2 - i]);
                }
                else
                {
                    var re = answer[fftPoint / 2 - i].R;
                    var im = -1 * answer[fftPoint / 2 - i].I;
                    answer[fftPoint / 2 + i] = new Complex(re, im);
                }
            });

            ComplexWave output = new ComplexWave(fftPoint);
            output.SetWaveFrequency(answer);

            return output;
        }

        /// <summary>
        /// 周波数軸で定数倍。Wave
        /// </summary>
        internal void MulKeisuToWaveFrequency(double keisu)
        {
            // Brings waveF up to date, scales it in place, then marks the frequency form as newer,
            // so the time form is rebuilt by inverse FFT on its next read.
            this.updateForGettingWaveF();

            for (int i = 0; i < waveF.Length; i++)
            {
                waveF[i].R *= keisu;
                waveF[i].I *= keisu;
            }
            lastUpdateDateFrequency = DateTime.Now;
            lastUpdateDateTime = DateTime.MinValue;
        }

        /// <summary>
        /// 時間軸で定数倍。
        /// Wave
        /// </summary>
        internal void MulKeisuToWaveTime(int keisu)
        {
            // Scales real parts only, by an integer factor; imaginary parts keep their values.
            this.updateForGettingWaveT();

            for (int i = 0; i < waveT.Length; i++)
            {
                waveT[i].R *= keisu;
            }
            lastUpdateDateTime = DateTime.Now;
            lastUpdateDateFrequency = DateTime.MinValue;
        }

        internal ComplexWave GetDeepCopy()
        {
            // Copies through the time domain, running the inverse FFT here first if needed. The
            // copy computes its own spectrum on demand.
            return new ComplexWave(GetWaveOnTime());
        }

        public void DebugCorrect(double value)
        {
            this.MulKeisuToWaveFrequency(value);
        }

        public static void Backup(ComplexWave input)
        {
            ComplexWave.BackupWave = input.GetDeepCopy();
        }
    }
}
