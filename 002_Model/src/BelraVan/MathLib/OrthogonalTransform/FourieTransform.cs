/*
 * Computes a fast Fourier transform of a power-of-two complex array, in place. It does a
 * bit-reversal reorder, then split-radix L-shaped butterflies for block sizes 4, 8, and so on up
 * to n, then a final radix-2 pass over the two halves. Is2Power checks the length rule the
 * transform needs, but the transform itself does not call it, and it returns the same array it was
 * given.
 */
using System;

namespace BelraVan.MathLib.OrthogonalTransform
{
    public static class FourieTransform
    {
        /// <summary>
        /// 2の累乗をチェックします。
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public static bool Is2Power(int n)
        {
            // Halves n while it stays even and succeeds on reaching 2. 8 goes to 4, then 2, and is
            // true; 6 goes to odd 3 and is false; 1 is false.
            return (n.Equals(2) ? true : (n % 2 == 0 ? Is2Power(n / 2) : false));
        }

        /// <summary>
        /// 二進分割高速フーリエ変換メソッド
        /// </summary>
        /// <param name="n">複素数配列aのサイズ（2の累乗を格納する）</param>
        /// <param name="a">n要素の複素数配列</param>
        public static ComplexNew[] SplitRadixFourieTransform(int n, ComplexNew[] a)
        {
            int m, size, l, nh, i, j, k, i1, i2, i3;
            double th0;
            ComplexNew wk = new ComplexNew();
            ComplexNew w3k = new ComplexNew();
            ComplexNew[] s = new ComplexNew[4] { new ComplexNew(), new ComplexNew(), new ComplexNew(), new ComplexNew() };

            {
                //ビットリバース並べ替え
                j = 0;
                // j holds the bit-reversed index of i. The inner loop clears set high bits and
                // sets the first clear one, which is a reversed increment, and the i < j test
                // swaps each pair only once. For n = 8, i = 1 gives j = 4 and i = 3 gives j = 6.
                for (i = 1; i < (n - 1); i++)
                {
                    for (k = n >> 1; k > (j ^= k); k >>= 1) ;
                    if (i < j)
                    {
                        s[0].R = a[i].R; s[0].I = a[i].I;
                        a[i].R = a[j].R; a[i].I = a[j].I;
                        a[j].R = s[0].R; a[j].I = s[0].I;
                    }
                }
            }

            // atan(1) is pi/4, so th0 is -pi/(2n), and the twiddle angles are multiples of it,
            // negative as for a forward transform. For n = 8, th0 = -pi/16.
            th0 = (-2 * Math.Atan(1) / n);
            m = 4;
            for (; m <= n; m <<= 1)// m = 4,8,16,32,... 4項バタフライ演算
            {
                size = m >> 2;
                for (i = size; i >= 1; i >>= 2)
                {
                    for (j = size - i; j < (size - (i >> 1)); j++)
                    {
                        i1 = j + size; i2 = i1 + size; i3 = i2 + size;
                        // Takes four points size apart. The sums j+i1 and i2+i3 stay at j and i2,
                        // and the two differences are combined with a multiply by plus or minus i,
                        // done by swapping real and imaginary parts.
                        s[1].R = a[j].R - a[i1].R; s[1].I = a[j].I - a[i1].I;
                        a[j].R += a[i1].R; a[j].I += a[i1].I;
                        s[3].R = a[i3].R - a[i2].R; s[3].I = a[i3].I - a[i2].I;
                        a[i2].R += a[i3].R; a[i2].I += a[i3].I;
                        a[i1].R = s[1].R - s[3].I; a[i1].I = s[1].I + s[3].R;
                        a[i3].R = s[1].R + s[3].I; a[i3].I = s[1].I - s[3].R;

                    }
                }
                // At the largest stage only the untwiddled first block exists, so the twiddled
                // passes below are skipped.
                if (m == n) break;

                nh = n >> 1;
                wk.R = Math.Cos(th0 * nh); /* ４項バタフライ演算*/
                for (i = size; i >= 1; i >>= 2)
                {
                    for (j = (m + size) - i; j < (m + size) - (i >> 1); j++)
                    {
                        i1 = j + size; i2 = i1 + size; i3 = i2 + size;
                        s[1].R = a[j].R - a[i1].R; s[1].I = a[j].I - a[i1].I;
                        a[j].R += a[i1].R; a[j].I += a[i1].I;
                        s[3].R = a[i3].R - a[i2].R; s[3].I = a[i3].I - a[i2].I;
                        a[i2].R += a[i3].R; a[i2].I += a[i3].I;
                        s[0].R = s[1].R - s[3].I; s[0].I = s[1].I + s[3].R;
                        // With nh = n/2 the angle is -pi/4, whose cosine and sine have equal size,
                        // so multiplying by e^(-i pi/4) needs only wk.R. a[i3] gets three times
                        // that angle, -3pi/4, in the same way.
                        a[i1].R = wk.R * (s[0].R + s[0].I); a[i1].I = wk.R * (s[0].I - s[0].R);
                        s[0].R = s[1].R + s[3].I; s[0].I = s[1].I - s[3].R;
                        a[i3].R = wk.R * (-s[0].R + s[0].I); a[i3].I = wk.R * (-s[0].I - s[0].R);
                    }
                }

                for (k = 2 * m; k < n; k += m)
                {

                    // Advances nh to the next value in bit-reversed order, using the same trick as
                    // the reorder. This gives each later block k its twiddles at angle th0 times
                    // nh and at three times that angle.
                    for (j = n >> 1; j > (nh ^= j); j >>= 1) ;
                    wk.R = Math.Cos(th0 * nh);
                    wk.I = Math.Sin(th0 * nh);
                    w3k.R = Math.Cos(th0 * 3 * nh);
                    w3k.I = Math.Sin(th0 * 3 * nh);
                    for (i = size; i >= 1; i >>= 2)
                    {
                        for (j = k + size - i; j < (k + size) - (i >> 1); j++)
                        {
                            i1 = j + size; i2 = i1 + size; i3 = i2 + size;
                            s[1].R = a[j].R - a[i1].R; s[1].I = a[j].I - a[i1].I;
                            a[j].R += a[i1].R; a[j].I += a[i1].I;
                            s[3].R = a[i3].R - a[i2].R; s[3].I = a[i3].I - a[i2].I;
                            a[i2].R += a[i3].R; a[i2].I += a[i3].I;
                            s[0].R = s[1].R - s[3].I; s[0].I = s[1].I + s[3].R;
                            a[i1].R = wk.R * s[0].R - wk.I * s[0].I;
                            a[i1].I = wk.R * s[0].I + wk.I * s[0].R;

                            s[0].R = s[1].R + s[3].I; s[0].I = s[1].I - s[3].R;
                            a[i3].R = w3k.R * s[0].R - w3k.I * s[0].I;
                            a[i3].I = w3k.R * s[0].I + w3k.I * s[0].R;
                        }
                    }
                }
            }
            /***********************最終の処理******************************/
            l = n >> 1;
            {
                // Last radix-2 stage: each selected j and its partner j + n/2 are replaced by
                // their sum and their difference.
                for (i = l; i >= 1; i >>= 2)
                {
                    for (j = l - i; j < (l - (i >> 1)); j++)
                    {
                        k = j + l;
                        s[0].R = a[j].R - a[k].R;
                        s[0].I = a[j].I - a[k].I;
                        a[j].R += a[k].R;
                        a[j].I += a[k].I;
                        a[k].R = s[0].R;
                        a[k].I = s[0].I;
                    }
                }
            }
            return a;
        }
    }
}
