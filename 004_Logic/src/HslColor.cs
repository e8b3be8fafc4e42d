/*
 * Holds a hue, saturation and lightness triple and converts it to a System.Drawing.Color.
 * Lightness and saturation set the highest and lowest channel levels on a 0–255 scale. The hue's
 * 60-degree sector then picks which channel is high, which is low, and which is interpolated
 * between them.
 */
using System.Drawing;

namespace Logic
{
    public class HslColor
    {
        public double H;//色相
        public double S;//彩度
        public double L;//輝度

        /// <summary>
        /// HSLによる色指定を行います。
        /// </summary>
        /// <param name="h">hue 色相 0～360（0で赤、120で緑、240で青）</param>
        /// <param name="s">saturation 彩度 0～100（白～原色～黒）</param>
        /// <param name="l">lightness/luminosity 輝度 0～100</param>
        public HslColor(double h, double s, double l)
        {
            H = h;
            S = s;
            L = l;
        }

        /// <summary>
        /// HSLでの指定をColor構造体に変換します。
        /// </summary>
        /// <returns>HSLを示すColor構造体</returns>
        public Color GetColor()
        {
            // GetColor clamps by writing back to the fields. A hue outside 0..360 becomes 0 (red),
            // so 370 becomes 0, not 10. L is limited to 0..100; S is not limited.
            if (H < 0)
            {
                H = 0;
            }

            if (H >= 360)
            {
                H = 0;
            }

            if (L < 0)
            {
                L = 0;
            }

            if (100 < L)
            {
                L = 100;
            }

            MinMax range;
            //R,G,B計算用の一時変数range.max,range.minを用意
            double t2 = L < 50 ? L : 100 - L;
            range.max = 2.55 * (L + t2 * S / 100);
            range.min = 2.55 * (L - t2 * S / 100);

            //色相で場合分け
            double r, g, b;
            if (H < 60)
            {
                r = range.max;
                g = Interpolate(H, ref range);
                b = range.min;
            }
            else if (H < 120)
            {
                r = Interpolate(120 - H, ref range);
                g = range.max;
                b = range.min;
            }
            else if (H < 180)
            {
                r = range.min;
                g = range.max;
                b = Interpolate(H - 120, ref range);
            }
            else if (H < 240)
            {
                r = range.min;
                g = Interpolate(240 - H, ref range);
                b = range.max;
            }
            else if (H < 300)
            {
                r = Interpolate(H - 240, ref range);
                g = range.min;
                b = range.max;
            }
            else
            {
                r = range.max;
                g = range.min;
                b = Interpolate(360 - H, ref range);
            }

            // The byte casts truncate, so an interpolated 127.5 becomes 127.
            Color result = Color.FromArgb((byte)r, (byte)g, (byte)b);

            return result;
        }

        /// <summary>
        /// GetColorで使用する関数です。
        /// </summary>
        private static double Interpolate(double x, ref MinMax range)
        {
            // Linear ramp from min at x = 0 to max at x = 60. Each hue branch passes the distance
            // from the sector edge where that channel is at min.
            return x / 60.0 * (range.max - range.min) + range.min;
        }


        struct MinMax
        {
            public double max;
            public double min;
        }
    }

}
