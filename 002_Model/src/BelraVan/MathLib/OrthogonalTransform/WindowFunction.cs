/*
 * Weights one sample n at index i of an m-point frame by a window shape, and returns n times the
 * weight for that position.
 */
using System;

namespace BelraVan.MathLib.OrthogonalTransform
{
    public static class WindowFunction
    {
        /// <summary>
        /// Rectangular window: the weight is 1 everywhere, so n is returned unchanged.
        /// </summary>
        public static double Window_Rectanguler(double n, int i, int m)
        {
            return n;
        }

        /**************** Gaussian *******************/

        public static double Window_Gaussian(double n, int i, int m)
        {
            // dm is the frame centre; for m = 5, dm is 2. The weight is 1 at i = dm and e^-1 at
            // both ends.
            double dm = (m - 1) / 2.0;
            return n * Math.Exp(-Math.Pow((i - dm), 2) / Math.Pow(dm, 2));
        }

        /**************** HalfSineSquare *******************/

        public static double Window_HalfSineSquare(double n, int i, int m)
        {
            return n * Math.Pow(Math.Sin(Math.PI * i / (m - 1)), 2);
        }

        /**************** Blackman *******************/

        public static double Window_Blackman(double n, int i, int m)
        {
            double temp = 2 * Math.PI * i / (m - 1);
            return n * (0.42 - 0.5 * Math.Cos(temp) + 0.08 * Math.Cos(2 * temp));
        }

        /**************** Hanning *******************/

        public static double Window_Hanning(double n, int i, int m)
        {
            return n * (0.5 - 0.5 * Math.Cos(2 * Math.PI * i / (m - 1)));
        }

        /**************** Hamming *******************/

        public static double Window_Hamming(double n, int i, int m)
        {
            // The weight runs from 0.08 at the ends to 1 at the centre, whereas Hanning falls to 0
            // at the ends.
            return n * (0.54 - 0.46 * Math.Cos(2 * Math.PI * i / (m - 1)));
        }
    }
}
