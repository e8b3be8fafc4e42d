/*
 * Applies tapering windows to sampled signals and derives their amplitude correction. ExeWindow
 * multiplies each sample by a window weight, getWindow returns the weights alone for a given
 * length, and CalcAcf runs ExeWindow on an all-ones array and averages the result. Hanning,
 * Hamming and Blackman come from the external WindowFunction helpers. Blackman-Harris and both
 * flat-top shapes are computed inline with identical formulas in ExeWindow and getWindow, so a
 * change to one must be mirrored in the other. GetAllList and GetDefault feed a list-box
 * selection.
 */
using System;
using System.Collections.Generic;
using BelraVan.MathLib.OrthogonalTransform;

namespace Model
{
    public class WindowFunctions
    {
        /// <summary>
        /// Rectanguler and NoWindow share the value of None, and FlatTop shares that of
        /// FlatTopJapan, so switch statements treat the aliases exactly like their targets.
        /// </summary>
        public enum WindowEnum
        {
            None,
            Hanning,
            Hamming,
            Blackman,
            BlackmanHarris,
            FlatTopJapan,
            FlatTopAmerica,
            Rectanguler = None,
            NoWindow = None,
            FlatTop = FlatTopJapan,
        }

        /// <summary>
        /// 入力波形に窓関数を作用させる。
        /// 返すのは新規配列。入力は変更しない
        /// </summary>
        /// <param name="input">入力信号がDouble配列</param>
        /// <param name="window">窓関数指定</param>
        /// <returns>新規に処理済みの信号が作られてDouble配列</returns>
        public double[] ExeWindow(double[] input, WindowEnum window)
        {
            // A separate output buffer keeps input unchanged for every window handled by a case
            // below.
            double[] winArray = new double[input.Length];
            // N-1除算で計算する
            var dN = input.Length;

            switch (window)
            {
                case WindowEnum.Hanning:
                    for (int i = 0; i < input.Length; i++)
                    {
                        // The library helper is passed the sample, its index and the total length,
                        // and its result is stored as the output sample.
                        winArray[i] = WindowFunction.Window_Hanning(input[i], i, input.Length);
                    }
                    break;
                case WindowEnum.Hamming:
                    for (int i = 0; i < input.Length; i++)
                    {
                        winArray[i] = WindowFunction.Window_Hamming(input[i], i, input.Length);
                    }
                    break;
                case WindowEnum.Blackman:
                    for (int i = 0; i < input.Length; i++)
                    {
                        winArray[i] = WindowFunction.Window_Blackman(input[i], i, input.Length);
                    }
                    break;
                case WindowEnum.BlackmanHarris:
                    {
                        for (int n = 0; n < dN; n++)
                        {
                            // Dividing by N-1 places the first and last samples at theta 0 and 2π,
                            // so the window is symmetric; at theta 0 the four terms sum to
                            // 0.00006, and at theta π (the centre of an odd length) they sum to
                            // 1.0.
                            double theta = 2.0 * Math.PI * n / (dN - 1);
                            double winMag = 0.35875
                                - 0.48829 * Math.Cos(theta)
                                + 0.14128 * Math.Cos(2.0 * theta)
                                - 0.01168 * Math.Cos(3.0 * theta);
                            winArray[n] = winMag * input[n];
                        }
                    }
                    break;
                case WindowEnum.FlatTopJapan:
                    {
                        for (int n = 0; n < dN; n++)
                        {
                            // theta runs from -2π at the first sample through 0 at the centre to
                            // 2π at the last; for length 5, samples 0, 2 and 4 get -2π, 0 and 2π.
                            double theta = 4.0 * Math.PI * (n - (dN - 1.0) / 2.0) / (dN - 1.0);
                            // The centre of an odd length hits theta exactly 0, where
                            // sin(theta)/theta would be 0/0, so the limit 1.0 is used instead; at
                            // the ends the sine is near zero, so the weight falls to about 0.
                            double winMag = theta == 0.0 ? 1.0 :
                                (0.54 + 0.46 * Math.Cos(0.5 * theta)) * Math.Sin(theta) / theta;
                            winArray[n] = winMag * input[n];
                        }
                    }
                    break;
                case WindowEnum.FlatTopAmerica:
                    {
                        for (int n = 0; n < dN; n++)
                        {
                            double theta = 2.0 * Math.PI * n / (dN - 1);
                            // At theta 0 (the first and last samples) the five terms sum to about
                            // -0.00042, and at theta π to about 1.0, so the edges sit slightly
                            // below zero.
                            double winMag =
                                0.21557895 - 0.41663158 * Math.Cos(theta) + 0.277263158 * Math.Cos(2 * theta)
                                - 0.083578947 * Math.Cos(3 * theta) + 0.006947368 * Math.Cos(4 * theta);
                            winArray[n] = winMag * input[n];
                        }
                    }
                    break;
                // All None aliases land here, as would any value with no case; the input array
                // itself is returned, not a copy, so writing to the result changes the caller's
                // data.
                default:
                    // 例外的に入力したデータをそのまま返して良いと宣言する。
                    return input;
            }
            return winArray;
        }

        /// <summary>
        /// リストボックスの値ソースとして使う
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<WindowEnum> GetAllList()
        {
            // Only five choices are offered; BlackmanHarris and FlatTopAmerica stay usable in code
            // but are not listed.
            List<WindowEnum> list = new List<WindowEnum>();
            list.Add(WindowEnum.None);
            list.Add(WindowEnum.Hanning);
            list.Add(WindowEnum.Hamming);
            list.Add(WindowEnum.Blackman);
            list.Add(WindowEnum.FlatTopJapan);

            return list;
        }

        public static WindowEnum GetDefault()
        {
            return WindowEnum.None;
        }

        /// <summary>
        /// 窓関数の波形のみを返す
        /// </summary>
        /// <param name="length"></param>
        /// <param name="winEnum"></param>
        /// <returns></returns>
        public static double[] getWindow(int length, WindowEnum winEnum)
        {
            // New double arrays start at 0.0, and this switch has no default, so a value that
            // matches no case yields all zeros.
            double[] winArray = new double[length];
            // N-1除算で計算する
            var dN = length;

            switch (winEnum)
            {
                case WindowEnum.None:
                    for (int i = 0; i < length; i++)
                    {
                        winArray[i] = 1.0;
                    }
                    break;
                case WindowEnum.Hanning:
                    for (int i = 0; i < length; i++)
                    {
                        // Passing 1.0 as the sample gives the same weight ExeWindow would produce
                        // for an all-ones input.
                        winArray[i] = WindowFunction.Window_Hanning(1.0, i, length);
                    }
                    break;
                case WindowEnum.Hamming:
                    for (int i = 0; i < length; i++)
                    {
                        winArray[i] = WindowFunction.Window_Hamming(1.0, i, length);
                    }
                    break;
                case WindowEnum.Blackman:
                    for (int i = 0; i < length; i++)
                    {
                        winArray[i] = WindowFunction.Window_Blackman(1.0, i, length);
                    }
                    break;
                case WindowEnum.BlackmanHarris:
                    {
                        for (int n = 0; n < dN; n++)
                        {
                            double theta = 2.0 * Math.PI * n / (dN - 1);
                            double winMag = 0.35875
                                - 0.48829 * Math.Cos(theta)
                                + 0.14128 * Math.Cos(2.0 * theta)
                                - 0.01168 * Math.Cos(3.0 * theta);
                            winArray[n] = winMag;
                        }
                    }
                    break;
                case WindowEnum.FlatTopJapan:
                    {
                        for (int n = 0; n < dN; n++)
                        {
                            double theta = 4.0 * Math.PI * (n - (dN - 1.0) / 2.0) / (dN - 1.0);
                            double winMag = theta == 0.0 ? 1.0 :
                                (0.54 + 0.46 * Math.Cos(0.5 * theta)) * Math.Sin(theta) / theta;
                            winArray[n] = winMag;
                        }
                    }
                    break;
                case WindowEnum.FlatTopAmerica:
                    {
                        for (int n = 0; n < dN; n++)
                        {
                            double theta = 2.0 * Math.PI * n / (dN - 1);
                            double winMag =
                                0.21557895 - 0.41663158 * Math.Cos(theta) + 0.277263158 * Math.Cos(2 * theta)
                                - 0.083578947 * Math.Cos(3 * theta) + 0.006947368 * Math.Cos(4 * theta);
                            winArray[n] = winMag;
                        }
                    }
                    break;
            }
            return winArray;
        }

        /// <summary>
        /// 窓関数の名称を取得する
        /// </summary>
        /// <param name="window">窓関数指定</param>
        /// <returns>窓関数の名称</returns>
        private string getWindowName(WindowEnum window)
        {
            switch (window)
            {
                case WindowEnum.Hanning:
                    return "ハニング";
                case WindowEnum.Hamming:
                    return "ハミング";
                case WindowEnum.Blackman:
                    return "ブラックマン";
                case WindowEnum.FlatTopJapan:
                    return "フラットトップ（日本）";
                case WindowEnum.FlatTopAmerica:
                    return "フラットトップ（米国）";
                default:
                    return "なし";
            }
        }

        /// <summary>
        /// 指定長の全1配列に窓関数を作用させた時の平均値（振幅補正係数）を求める。
        /// </summary>
        /// <param name="winEnum"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public double CalcAcf(WindowEnum winEnum, int length)
        {
            // An all-ones input makes each windowed element equal to its weight, so the mean is
            // the window's coherent gain; None gives 1.0, and Blackman-Harris gives 0.35875 -
            // 0.35869/length, near 0.35875 for long arrays.
            double[] onArray = new double[length];
            for (int i = 0; i < onArray.Length; i++)
            {
                onArray[i] = 1.0;
            }
            // オールワンで、原波形が反映されないようにしたこの配列に窓関数を作用させる。
            double[] windowed = this.ExeWindow(onArray, winEnum);

            // 平均値を求める。
            double sum = 0.0;
            foreach (var item in windowed)
            {
                sum += item;
            }

            // A length of 0 leaves the sum at 0 and makes the division 0/0, so the method returns
            // NaN rather than throwing.
            return sum / length;
        }
    }
}
