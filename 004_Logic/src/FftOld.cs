/*
 * Two FFT implementations over the project's Complex type. FftOld runs an in-place split-radix
 * transform that yields the forward DFT in natural order. Its ExeFft scales that result by 1/N,
 * and its ExeIfft turns the same unscaled transform into an inverse by reversing bins 1..N-1, so
 * ExeFft followed by ExeIfft returns the original samples. FftOld_ precomputes bit-reversal and
 * sine tables in its constructor, runs an iterative radix-2 transform, and keeps the last array it
 * transformed in a field for GetSpectrum. ExeFft in both classes and FftOld.ExeIfft report elapsed
 * milliseconds through Model.MyDebug.Fft.
 */
using Model;
using Model.Model2504;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Logic.WelmeNia;

namespace Logic
{
    public class FftOld
    {
        /// <summary>
        /// Transform length N. It must be a power of two, and the arrays passed in must hold at
        /// least N elements.
        /// </summary>
        private int fftPoint;

        public FftOld(int fftPoint)
        {
            this.fftPoint = fftPoint;
        }

        /// <summary>
        /// Builds a new Complex from each input element, transforms the first fftPoint of them,
        /// then divides every bin by fftPoint. Example with fftPoint 4: input 1, 1, 1, 1 gives 1,
        /// 0, 0, 0.
        /// </summary>
        public Complex[] ExeFft(Complex[] data)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // n sample
            Complex[] fft = new Complex[data.Length];
            for (int i = 0; i < fft.Length; i++)
            {
                fft[i] = new Complex(data[i]);
            }

            Complex[] spectrum = SplitRadixFourieTransform(fftPoint, fft);

            for (int i = 0; i < spectrum.Length; i++)
            {
                //一次元データは正規化
                spectrum[i].R = spectrum[i].R / fftPoint;
                spectrum[i].I = spectrum[i].I / fftPoint;
            }
            sw.Stop();
            Model.MyDebug.Fft.WriteLine("    ・FFT：" + sw.ElapsedMilliseconds + "[msec]");
            return spectrum;
        }

        /// <summary>
        /// No scaling here, because ExeFft already applies the 1/N factor. Reversing bins 1..N-1 of
        /// a forward DFT gives the sum of X[k]·e^(+2πikn/N), which is the unscaled inverse. For N =
        /// 4, outputs 1 and 3 trade places while 0 and 2 stay.
        /// </summary>
        public Complex[] ExeIfft(Complex[] data)
        {
            Stopwatch sw = Stopwatch.StartNew();
            Complex[] fft = new Complex[data.Length];
            for (int i = 0; i < fft.Length; i++)
            {
                fft[i] = new Complex(data[i]);
            }

            Complex[] spectrum = SplitRadixFourieTransform(fftPoint, fft);

            // The loop runs to Length/2 inclusive. At Length/2 the element swaps with itself, so
            // each pair is exchanged once.
            for (int i = 1; i <= spectrum.Length / 2; i++)
            {
                var insertR = spectrum[i].R;
                var insertI = spectrum[i].I;
                spectrum[i].R = spectrum[spectrum.Length - i].R;
                spectrum[i].I = spectrum[spectrum.Length - i].I;
                spectrum[spectrum.Length - i].R = insertR;
                spectrum[spectrum.Length - i].I = insertI;
            }

            sw.Stop();
            Model.MyDebug.Fft.WriteLine("    ・IFFT：" + sw.ElapsedMilliseconds + "[msec]");
            return spectrum;
        }

        /// <summary>
        /// In-place split-radix DFT of the first n elements of a, where n is a power of two. It
        /// returns a itself, holding X[k] = sum of a[j]·e^(−2πijk/n) in natural order. A
        /// bit-reversal pass reorders the input, the m loop applies radix-4 butterflies over
        /// growing block sizes with twiddles at one and three times the angle ws·jh, and a last
        /// radix-2 pass combines the halves. Traced for n = 4: a[1] ends as x0 − x2 − i(x1 − x3),
        /// and a[2] as x0 − x1 + x2 − x3.
        /// </summary>
        private static Complex[] SplitRadixFourieTransform(int n, Complex[] a)
        {
            // 整数定義
            int i, itr, j, jh, k, l, m, mh, ms, my, nt;
            // 実数定義
            double ws;
            //複素数zkの定義
            Complex zk = new Complex();
            Complex zl = new Complex();
            // 複素数定義
            Complex[] od = new Complex[4]{
				new Complex(),
				new Complex(),
				new Complex(),
				new Complex()};

            // 項番並び替え
            i = 0;
            // Keeps i equal to the bit reversal of k by toggling bits from the top down. Swapping
            // only when k < i exchanges each pair once; for n = 8 this swaps 1 with 4 and 3 with
            // 6. Indices 0 and n−1 are their own reversals, which is why the loop skips them.
            for (k = 1; k < n - 1; k++)
            {
                my = n >> 1;
                while (my > (i = i ^ my))
                    my >>= 1;
                if (k < i)
                {
                    od[0].R = a[k].R;
                    od[0].I = a[k].I;
                    a[k].R = a[i].R;
                    a[k].I = a[i].I;
                    a[i].R = od[0].R;
                    a[i].I = od[0].I;
                }
            }
            //計算
            ws = -2 * Math.Atan(1) / n;
            for (m = 4; m <= n; m <<= 1)
            {
                mh = m >> 2;
                for (ms = mh; ms >= 1; ms >>= 2)
                {
                    for (k = mh - ms; k < mh - (ms >> 1); k++)
                    {
                        i = k + mh;
                        j = i + mh;
                        l = j + mh;
                        od[1].R = a[k].R - a[i].R;
                        od[1].I = a[k].I - a[i].I;
                        a[k].R += a[i].R;
                        a[k].I += a[i].I;
                        od[3].R = a[l].R - a[j].R;
                        od[3].I = a[l].I - a[j].I;
                        a[j].R += a[l].R;
                        a[j].I += a[l].I;
                        a[i].R = od[1].R - od[3].I;
                        a[i].I = od[1].I + od[3].R;
                        a[l].R = od[1].R + od[3].I;
                        a[l].I = od[1].I - od[3].R;
                    }
                }
                // At the full size no twiddled blocks remain, and the final radix-2 pass below
                // completes the transform.
                if (m == n)
                    break;
                jh = n >> 1;
                // For the first twiddled block the angle is ws·n/2 = −π/4, so only the cosine is
                // needed. a[i] is multiplied by cos(π/4)·(1 − i) = e^(−iπ/4), and a[l] by
                // cos(π/4)·(−1 − i) = e^(−3iπ/4).
                zk.R = Math.Cos(ws * jh);
                for (ms = mh; ms >= 1; ms >>= 2)
                {
                    for (k = m + mh - ms; k < m + mh - (ms >> 1); k++)
                    {
                        i = k + mh;
                        j = i + mh;
                        l = j + mh;
                        od[1].R = a[k].R - a[i].R;
                        od[1].I = a[k].I - a[i].I;
                        a[k].R += a[i].R;
                        a[k].I += a[i].I;
                        od[3].R = a[l].R - a[j].R;
                        od[3].I = a[l].I - a[j].I;
                        a[j].R += a[l].R;
                        a[j].I += a[l].I;
                        od[0].R = od[1].R - od[3].I;
                        od[0].I = od[1].I + od[3].R;
                        a[i].R = zk.R * (od[0].R + od[0].I);
                        a[i].I = zk.R * (od[0].I - od[0].R);
                        od[0].R = od[1].R + od[3].I;
                        od[0].I = od[1].I - od[3].R;
                        a[l].R = zk.R * (-od[0].R + od[0].I);
                        a[l].I = zk.R * (-od[0].I - od[0].R);
                    }
                }
                // For the remaining blocks at this size, jh steps through bit-reversed offsets by
                // the same toggling as above. zk is the rotation by ws·jh and zl the rotation by
                // three times that angle, applied to the two odd outputs of each butterfly.
                for (k = m * 2; k < n; k += m)
                {
                    j = n >> 1;
                    while (j > (jh = jh ^ j))
                        j >>= 1;

                    zk.R = Math.Cos(ws * jh);
                    zk.I = Math.Sin(ws * jh);
                    zl.R = Math.Cos(ws * 3 * jh);
                    zl.I = Math.Sin(ws * 3 * jh);
                    for (ms = mh; ms >= 1; ms >>= 2)
                    {
                        for (l = k + mh - ms; l < k + mh - (ms >> 1); l++)
                        {
                            i = l + mh;
                            j = i + mh;
                            itr = j + mh;
                            od[1].R = a[l].R - a[i].R;
                            od[1].I = a[l].I - a[i].I;
                            a[l].R += a[i].R;
                            a[l].I += a[i].I;
                            od[3].R = a[itr].R - a[j].R;
                            od[3].I = a[itr].I - a[j].I;
                            a[j].R += a[itr].R;
                            a[j].I += a[itr].I;
                            od[0].R = od[1].R - od[3].I;
                            od[0].I = od[1].I + od[3].R;
                            a[i].R = zk.R * od[0].R - zk.I * od[0].I;
                            a[i].I = zk.R * od[0].I + zk.I * od[0].R;
                            od[0].R = od[1].R + od[3].I;
                            od[0].I = od[1].I - od[3].R;
                            a[itr].R = zl.R * od[0].R - zl.I * od[0].I;
                            a[itr].I = zl.R * od[0].I + zl.I * od[0].R;
                        }
                    }
                }
            }
            // Final radix-2 stage: adds and subtracts elements n/2 apart.
            nt = n >> 1;
            for (ms = nt; ms >= 1; ms >>= 2)
            {
                for (k = nt - ms; k < nt - (ms >> 1); k++)
                {
                    j = nt + k;
                    od[0].R = a[k].R - a[j].R;
                    od[0].I = a[k].I - a[j].I;
                    a[k].R += a[j].R;
                    a[k].I += a[j].I;
                    a[j].R = od[0].R;
                    a[j].I = od[0].I;
                }
            }
            return a;
        }

    }


    /// <summary>
    /// Radix-2 decimation-in-time FFT whose tables are fixed at construction. Each transform
    /// replaces the data field, so one instance holds only the latest result.
    /// </summary>
    class FftOld_
    {
        private int fftPoint;
        private Complex[] data;
        private double[] windowTable;
        private int[] bitTable;
        private double[] sinTable;

        public FftOld_(int fftPoint)
        {
            // Counts shifts until 1 << point equals fftPoint, and assigns the field only on a
            // match. The tables below are sized from the argument, so callers pass a power of two.
            int point = 0;
            int n = 1;

            //ポイント数計算
            for (; point < 32; point++)
            {
                if (fftPoint == n)
                    break;
                n = n << 1;
            }
            if (point < 32)
            {
                this.fftPoint = fftPoint;//ポイント数格納
            }

            data = new Complex[fftPoint];
            for (int i = 0; i < fftPoint; i++)
            {
                data[i] = new Complex();
            }

            windowTable = new double[fftPoint];
            bitTable = new int[fftPoint];
            // Holds N + N/4 entries: sine values over a full turn plus a quarter, so cos(θ) can be
            // read as sinTable[index + N/4].
            sinTable = new double[fftPoint + fftPoint / 4];

            makeWTable();
            makeSinTable();
            makeBTable();
        }

        /// <summary>
        /// Real input is lifted to complex with zero imaginary parts.
        /// </summary>
        public Complex[] ExeFft(double[] input)
        {
            var data = new Complex[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                data[i] = new Complex(input[i], 0);
            }

            return ExeFft(data);
        }

        /// <summary>
        /// Transforms new Complex objects built from the input and keeps that array in data, which
        /// GetSpectrum(int) reads afterwards. The result is scaled by 1/N.
        /// </summary>
        public Complex[] ExeFft(Complex[] data)
        {
            Stopwatch sw = Stopwatch.StartNew();
            Complex[] inputClone = new Complex[data.Length];
            for (int i = 0; i < inputClone.Length; i++)
            {
                inputClone[i] = new Complex(data[i]);
            }
            this.data = inputClone;
            calcFFT(true);
            sw.Stop();
            Model.MyDebug.Fft.WriteLine("　　　　・FFT演算時間：" + sw.ElapsedMilliseconds + "[msec]");
            return inputClone;
        }
        /// <summary>
        /// Uses the conjugate twiddle and applies no 1/N scaling, matching the scaling already done
        /// in ExeFft.
        /// </summary>
        public Complex[] ExeIfft(Complex[] data)
        {
            Complex[] inputClone = new Complex[data.Length];
            for (int i = 0; i < inputClone.Length; i++)
            {
                inputClone[i] = new Complex(data[i]);
            }
            this.data = inputClone;
            calcFFT(false);
            return inputClone;
        }

        //周波数、ゲイン、位相を簡単に呼び出せるように整備する。
        public SpectrumEntity[] GetSpectrum(int samplingRate)
        {
            // Covers bins 0..N/2−1 of the last transformed data. Bin i sits at i·fs/N, so fs 48000
            // and N 1024 put bin 1 at 46.875 Hz. Amplitude and phase come from Complex.abs and
            // GetPhase.
            SpectrumEntity[] spectrum = new SpectrumEntity[data.Length / 2];
            for (int i = 0; i < spectrum.Length; i++)
            {
                spectrum[i].frequency = (double)i * samplingRate / fftPoint;
                spectrum[i].amplitude = data[i].abs;
                spectrum[i].phase = data[i].GetPhase();
            }
            return spectrum;
        }

        public static SpectrumEntity[] GetSpectrum(SamplingRate samplingRate, Complex[] waveOnFrequency)
        {
            // Static variant that takes N from the spectrum's length instead of the field.
            SpectrumEntity[] spectrum = new SpectrumEntity[waveOnFrequency.Length / 2];
            for (int i = 0; i < spectrum.Length; i++)
            {
                spectrum[i].frequency = i * samplingRate.Value / waveOnFrequency.Length;
                spectrum[i].amplitude = waveOnFrequency[i].abs;
                spectrum[i].phase = waveOnFrequency[i].GetPhase();
            }
            return spectrum;
        }

        /// <summary>
        /// Reorders data by the bit-reversal table. Then, for butterfly widths 1, 2, 4 and so on,
        /// it multiplies the upper element by cos θ − i·sin θ (or its conjugate for the inverse),
        /// with θ = 2π·wCount/N, and adds or subtracts the product from the lower element. wCount
        /// steps by N/(2·flyWidth), so each stage uses its own roots of unity.
        /// </summary>
        private void calcFFT(bool isFft)
        {
            for (int butCount = 0; butCount < bitTable.Length; butCount++)
            {
                int bitIndex = bitTable[butCount];
                // Swapping only when the index is below its reversal exchanges each pair once.
                if (butCount < bitIndex)
                    swap(data[butCount], data[bitIndex]);
            }

            for (int flyWidth = 1; flyWidth < fftPoint; flyWidth *= 2)
            {
                int wCount = 0, wIndexInterval = fftPoint / (2 * flyWidth);
                for (int flyCount = 0; flyCount < flyWidth; flyCount++)
                {
                    double wRealPart = sinTable[wCount + fftPoint / 4],
                           wImgPart;

                    if (isFft)
                        wImgPart = sinTable[wCount];
                    else
                        wImgPart = -sinTable[wCount];

                    for (int num = flyCount; num < fftPoint; num += 2 * flyWidth)
                    {
                        int bigNum = num + flyWidth;
                        double tmpR = wRealPart * data[bigNum].R + wImgPart * data[bigNum].I;
                        double tmpI = -wImgPart * data[bigNum].R + wRealPart * data[bigNum].I;
                        data[bigNum].R = data[num].R - tmpR;
                        data[num].R += tmpR;
                        data[bigNum].I = data[num].I - tmpI;
                        data[num].I += tmpI;
                    }
                    wCount += wIndexInterval;
                }
            }

            // Only the forward transform is normalised by N.
            if (isFft)
            {
                for (int i = 0; i < fftPoint; i++)
                {
                    data[i].R /= fftPoint;
                    data[i].I /= fftPoint;
                }
            }
        }

        /// <summary>
        /// Fills sinTable[i] = sin(2πi/N) by a recurrence over the first eighth, mirrors that to
        /// the quarter as cosines, and uses symmetry for the rest. dc starts at 1 − cos(2π/N) and
        /// ds at sin(2π/N). For N = 4 the loop is skipped and the table becomes 0, 1, 0, −1, 0.
        /// </summary>
        private void makeSinTable()
        {
            int n = fftPoint / 2;
            int n2 = fftPoint / 4;
            int n8 = fftPoint / 8;
            double t = Math.Sin(Math.PI / fftPoint);
            double dc = 2 * t * t;
            double ds = Math.Sqrt(dc * (2 - dc));
            t = 2 * dc;
            sinTable[n2] = 1;
            sinTable[0] = 0;
            double c = 1;
            double s = 0;
            for (int i = 1; i < n8; i++)
            {
                c -= dc;
                dc += t * c;
                s += ds;
                ds -= t * s;
                sinTable[i] = s;
                // cos of angle i equals sin of angle N/4 − i, which fills the second eighth from
                // the top down.
                sinTable[n2 - i] = c;
            }
            if (n8 != 0)
                sinTable[n8] = Math.Sqrt(0.5);
            for (int i = 0; i < n2; i++)
            {
                // sin(π − x) = sin x fills the second quarter.
                sinTable[n - i] = sinTable[i];
            }
            for (int i = 0; i < n + n2; i++)
            {
                // sin(x + π) = −sin x fills the second half and the extra quarter.
                sinTable[i + n] = -sinTable[i];
            }
        }
        /// <summary>
        /// Builds the bit-reversal table with a reversed counter that adds 1 at the top bit and
        /// carries downward. For N = 8 it yields 0, 4, 2, 6, 1, 5, 3, 7.
        /// </summary>
        private void makeBTable()
        {
            int n = fftPoint / 2;
            for (int i = 0, j = 0; ; )
            {
                bitTable[i] = j;
                if (++i >= fftPoint)
                    break;
                int k = n;
                for (; k <= j; k /= 2)
                {
                    j -= k;
                }
                j += k;
            }
        }
        /// <summary>
        /// Hann window coefficients 0.5 − 0.5·cos(2πi/N).
        /// </summary>
        private void makeWTable()
        {
            double dt = 2 * Math.PI / fftPoint;

            for (int i = 0; i < windowTable.Length; i++)
            {
                windowTable[i] = 0.5 - 0.5 * Math.Cos(dt * i);
            }
        }

        private static void swap(Complex a, Complex b)
        {
            var c = new Complex(a);
            a.R = b.R;
            a.I = b.I;
            b.R = c.R;
            b.I = c.I;
        }
    }
}
