/*
 * Computes forward and inverse FFTs with an in-place split-radix algorithm whose size is fixed at
 * construction. Both public methods build a new array from the input, pass it to
 * SplitRadixFourieTransform and then post-process the result. The forward path divides every bin
 * by fftPoint. The inverse path reuses the same forward-direction transform and reverses bins 1 to
 * N−1, which yields an unscaled inverse, so ExeIfft(ExeFft(x)) returns x. The bit-reversal and
 * butterfly index patterns rely on fftPoint being a power of two no larger than the input length.
 */
using System;
using System.Diagnostics;
using Logic;

namespace WelmeNia
{
    namespace Dsp
    {
        public class Fft
        {
            /// <summary>
            /// Transform size n. Only the first fftPoint elements take part in the butterflies, and
            /// an input shorter than this would be indexed past its end.
            /// </summary>
            private int fftPoint;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="fftPoint">FFT点数</param>
            public Fft(int fftPoint)
            {
                this.fftPoint = fftPoint;
            }
            /// <summary>
            /// 分割基数FFT (Split-Radix FFT) による順方向FFT
            /// </summary>
            /// <param name="data">入力データ</param>
            /// <returns></returns>
            public Logic.Complex[] ExeFft(Logic.Complex[] data)
            {
                // ストップウォッチはじめ
                Stopwatch sw = Stopwatch.StartNew();
                // SplitRadixFourieTransform rewrites the array it receives, so it is given this
                // new array instead of the caller's.
                Logic.Complex[] buff = new Logic.Complex[data.Length];
                for (int i = 0; i < buff.Length; i++)
                {
                    buff[i] = new Logic.Complex(data[i]);
                }
                // FFT実行
                Logic.Complex[] freqWave = SplitRadixFourieTransform(fftPoint, buff);
                // 正規化
                for (int i = 0; i < freqWave.Length; i++)
                {
                    // The scaling runs over the whole returned array, not just fftPoint entries,
                    // and it is the only place 1/N is applied in a round trip.
                    freqWave[i].R /= fftPoint;
                    freqWave[i].I /= fftPoint;
                }
                // ストップウォッチ終了
                sw.Stop();
                return freqWave;
            }

            /// <summary>
            /// 分割基数FFT (Split-Radix FFT) による逆方向FFT
            /// </summary>
            /// <param name="data">入力データ</param>
            /// <returns></returns>
            public Logic.Complex[] ExeIfft(Logic.Complex[] data)
            {
                // ストップウォッチはじめ
                Stopwatch sw = Stopwatch.StartNew();
                Logic.Complex[] buff = new Logic.Complex[data.Length];
                for (int i = 0; i < buff.Length; i++)
                {
                    buff[i] = new Logic.Complex(data[i]);
                }
                // inverseFFT
                Logic.Complex[] timeWave = SplitRadixFourieTransform(fftPoint, buff);
                // Running the forward transform on X and reading its output at (−n) mod N gives
                // N·x[n]. For N = 8 this swaps 1↔7, 2↔6 and 3↔5, and swaps 4 with itself, while
                // bin 0 stays in place. The missing 1/N is already in X from ExeFft.
                for (int i = 1; i <= timeWave.Length / 2; i++)
                {
                    double buff1 = timeWave[i].R;
                    double buff2 = timeWave[i].I;
                    timeWave[i].R = timeWave[timeWave.Length - i].R;
                    timeWave[i].I = timeWave[timeWave.Length - i].I;
                    timeWave[timeWave.Length - i].R = buff1;
                    timeWave[timeWave.Length - i].I = buff2;
                }
                // ストップウォッチ終了
                sw.Stop();
                return timeWave;
            }

            /// <summary>
            /// Reorders a into bit-reversed index order and then applies split-radix butterflies in
            /// place, so the spectrum comes out in natural order. It returns the same array object
            /// a.
            /// </summary>
            private static Logic.Complex[] SplitRadixFourieTransform(int n, Logic.Complex[] a)
            {
                int j = 0;
                // j is kept as the bit-reversed value of k by toggling bits from the top down
                // until a 0 turns into 1. For n = 8, k = 1 gives j = 4 and k = 3 gives j = 6, so
                // those pairs swap. Testing k < j swaps each pair only once.
                for (int k = 1; k < n - 1; k++)
                {
                    int l = n >> 1;
                    while (l > (j ^= l))
                        l >>= 1;
                    if (k < j)
                    {
                        Logic.Complex buff = new Logic.Complex(a[k]);
                        a[k] = new Logic.Complex(a[j]);
                        a[j] = new Logic.Complex(buff);
                    }
                }
                // Since atan(1) is π/4, theta is −π/(2n). For n = 8 it is −π/16.
                double theta = -2.0 * Math.Atan(1.0) / n;
                Logic.Complex temp = new Logic.Complex();
                Logic.Complex x = new Logic.Complex();
                Logic.Complex w = new Logic.Complex();
                Logic.Complex[] tmp = new Logic.Complex[4]
                {
                    new Logic.Complex(),
                    new Logic.Complex(),
                    new Logic.Complex(),
                    new Logic.Complex()
                };
                // Stages grow the block size l1 through 4, 8, … up to n. Within each block, the
                // l3/l4 loops visit the L-shaped split-radix butterflies: one half-size difference
                // plus two quarter-size rotated outputs.
                for (int l1 = 4; l1 <= n; l1 <<= 1)
                {
                    int l2 = l1 >> 2;
                    for (int l3 = l2; l3 >= 1; l3 >>= 2)
                    {
                        // In block 0 the twiddles are 1 and ±j, so the outputs are just a[m] =
                        // tmp1 + j·tmp3 and a[m3] = tmp1 − j·tmp3, with no trig calls.
                        for (int l4 = l2 - l3; l4 < l2 - (l3 >> 1); ++l4)
                        {
                            int m = l4 + l2;
                            int m2 = m + l2;
                            int m3 = m2 + l2;
                            tmp[1].R = a[l4].R - a[m].R;
                            tmp[1].I = a[l4].I - a[m].I;
                            a[l4].R = a[l4].R + a[m].R;
                            a[l4].I = a[l4].I + a[m].I;
                            tmp[3].R = a[m3].R - a[m2].R;
                            tmp[3].I = a[m3].I - a[m2].I;
                            a[m2].R = a[m2].R + a[m3].R;
                            a[m2].I = a[m2].I + a[m3].I;
                            a[m].R = tmp[1].R - tmp[3].I;
                            a[m].I = tmp[1].I + tmp[3].R;
                            a[m3].R = tmp[1].R + tmp[3].I;
                            a[m3].I = tmp[1].I - tmp[3].R;
                        }
                    }
                    // The last stage (l1 = n) has only block 0. Later blocks exist only while l1 <
                    // n.
                    if (l1 != n)
                    {
                        int l5 = n >> 1;
                        // With l5 = n/2 the angle is −π/4, so x.R = √2/2. The block at offset l1
                        // then multiplies by e^(−jπ/4) and e^(−j3π/4), written as sums and
                        // differences scaled by x.R.
                        x.R = Math.Cos(theta * l5);
                        for (int l3 = l2; l3 >= 1; l3 >>= 2)
                        {
                            for (int l4 = l1 + l2 - l3; l4 < l1 + l2 - (l3 >> 1); ++l4)
                            {
                                int m = l4 + l2;
                                int m2 = m + l2;
                                int m3 = m2 + l2;
                                tmp[1].R = a[l4].R - a[m].R;
                                tmp[1].I = a[l4].I - a[m].I;
                                a[l4].R = a[l4].R + a[m].R;
                                a[l4].I = a[l4].I + a[m].I;
                                tmp[3].R = a[m3].R - a[m2].R;
                                tmp[3].I = a[m3].I - a[m2].I;
                                a[m2].R = a[m2].R + a[m3].R;
                                a[m2].I = a[m2].I + a[m3].I;
                                tmp[0].R = tmp[1].R - tmp[3].I;
                                tmp[0].I = tmp[1].I + tmp[3].R;
                                a[m].R = x.R * (tmp[0].R + tmp[0].I);
                                a[m].I = x.R * (tmp[0].I - tmp[0].R);
                                temp.R = tmp[1].R + tmp[3].I;
                                temp.I = tmp[1].I - tmp[3].R;
                                a[m3].R = x.R * (-temp.R + temp.I);
                                a[m3].I = x.R * (-temp.I - temp.R);
                            }
                        }
                        for (int m = 2 * l1; m < n; m += l1)
                        {
                            int l6 = n >> 1;
                            // l5 steps on as a bit-reversed counter, matching the bit-reversed
                            // layout of the blocks, so each block at offset m gets its own twiddle
                            // angle theta·l5.
                            while (l6 > (l5 ^= l6))
                                l6 >>= 1;
                            double w_t = theta * l5;
                            x.R = Math.Cos(w_t);
                            x.I = Math.Sin(w_t);
                            // w = x³: the second rotated output of an L-shaped butterfly needs
                            // three times the first one's angle.
                            w.R = Math.Cos(theta * 3 * l5);
                            w.I = Math.Sin(theta * 3 * l5);
                            for (int l3 = l2; l3 >= 1; l3 >>= 2)
                            {
                                for (int l4 = m + l2 - l3; l4 < m + l2 - (l3 >> 1); ++l4)
                                {
                                    int n1 = l4 + l2;
                                    int n2 = n1 + l2;
                                    int n3 = n2 + l2;
                                    tmp[1].R = a[l4].R - a[n1].R;
                                    tmp[1].I = a[l4].I - a[n1].I;
                                    a[l4].R = a[l4].R + a[n1].R;
                                    a[l4].I = a[l4].I + a[n1].I;
                                    tmp[3].R = a[n3].R - a[n2].R;
                                    tmp[3].I = a[n3].I - a[n2].I;
                                    a[n2].R = a[n2].R + a[n3].R;
                                    a[n2].I = a[n2].I + a[n3].I;
                                    tmp[0].R = tmp[1].R - tmp[3].I;
                                    tmp[0].I = tmp[1].I + tmp[3].R;
                                    a[n1].R = x.R * tmp[0].R - x.I * tmp[0].I;
                                    a[n1].I = x.R * tmp[0].I + x.I * tmp[0].R;
                                    tmp[0].R = tmp[1].R + tmp[3].I;
                                    tmp[0].I = tmp[1].I - tmp[3].R;
                                    a[n3].R = w.R * tmp[0].R - w.I * tmp[0].I;
                                    a[n3].I = w.R * tmp[0].I + w.I * tmp[0].R;
                                }
                            }
                        }
                    }
                }
                // A final radix-2 stage pairs each element with the one n/2 later, using the same
                // l3/l4 visiting pattern, with sum kept low and difference stored high.
                int l2_ = n >> 1;
                for (int l3 = l2_; l3 >= 1; l3 >>= 2)
                {
                    for (int l4 = l2_ - l3; l4 < l2_ - (l3 >> 1); ++l4)
                    {
                        int m = l2_ + l4;
                        tmp[0].R = a[l4].R - a[m].R;
                        tmp[0].I = a[l4].I - a[m].I;
                        a[l4].R = a[l4].R + a[m].R;
                        a[l4].I = a[l4].I + a[m].I;
                        a[m].R = tmp[0].R;
                        a[m].I = tmp[0].I;
                    }
                }
                return a;
            }
        }
    }
}
