/*
 * Computes an O(N²) discrete Fourier transform of a real signal and its inverse. The Type mode
 * sets where the 1/N factor goes. ExeDft reads only the real parts of its input, and ExeIdft
 * returns only real samples. In each mode the two scalings multiply to 1/N, so ExeIdft(ExeDft(x))
 * gives back the real part of x.
 */
using System;
using Logic;

namespace WelmeNia
{
    namespace Dsp
    {
        public class Dft
        {
            /// <summary>
            /// Private and assigned only here, so both methods run in mode A: forward results are
            /// scaled by 1/N and inverse results are left unscaled.
            /// </summary>
            DftType Type = DftType.A;

            public Dft() { }

            internal Logic.Complex[] ExeDft(Logic.Complex[] timeWave)
            {
                Logic.Complex[] freqWave = new Logic.Complex[timeWave.Length];
                int N = timeWave.Length;
                double sqN = Math.Sqrt(N);
                for (int k = 0; k < N; k++)
                {
                    double sumR = 0, sumI = 0;
                    for (int n = 0; n < N; n++)
                    {
                        // The angle is 2πkn/N. For N = 4, k = 1, n = 2 it is π, which gives cos −1
                        // and sin 0.
                        double base_value = k * 2 * Math.PI / N * n;
                        sumR += timeWave[n].R * Math.Cos(base_value);
                        sumI += timeWave[n].R * Math.Sin(base_value);
                    }
                    // Negating the sine sum gives the e^(−jθ) kernel. Modes A, B and C divide by
                    // N, 1 and √N respectively.
                    if (Type == DftType.A)
                    {
                        freqWave[k] = new Logic.Complex(sumR / N, -sumI / N);
                    }
                    else if (Type == DftType.B)
                    {
                        freqWave[k] = new Logic.Complex(sumR, -sumI);
                    }
                    else if (Type == DftType.C)
                    {
                        freqWave[k] = new Logic.Complex(sumR / sqN, -sumI / sqN);
                    }
                }
                return freqWave;
            }

            internal Logic.Complex[] ExeIdft(Logic.Complex[] freqWave)
            {
                Logic.Complex[] timeWave = new Logic.Complex[freqWave.Length];
                int N = freqWave.Length;
                double sqN = Math.Sqrt(N);
                for (int n = 0; n < N; n++)
                {
                    double sumR = 0;
                    for (int k = 0; k < N; k++)
                    {
                        double base_value = k * 2 * Math.PI / N * n;
                        // This is the real part of X[k]·e^(+jθ). The imaginary part of the sum is
                        // never kept, so every output sample has I = 0.
                        sumR += freqWave[k].R * Math.Cos(base_value) - freqWave[k].I * Math.Sin(base_value);
                    }
                    if (Type == DftType.A)
                    {
                        timeWave[n] = new Logic.Complex(sumR, 0);
                    }
                    else if (Type == DftType.B)
                    {
                        timeWave[n] = new Logic.Complex(sumR / N, 0);
                    }
                    else if (Type == DftType.C)
                    {
                        timeWave[n] = new Logic.Complex(sumR / sqN, 0);
                    }
                }
                return timeWave;
            }

            // Dft type.
            private enum DftType
            {
                A,
                B,
                C
            }
        }
    }
}
