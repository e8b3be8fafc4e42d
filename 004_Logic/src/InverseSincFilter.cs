/*
 * Returns the gain 1 / |sin(πf/N) / (πf/N)|, which undoes a sinc-shaped roll-off, with N the
 * fftPoint given to the constructor. At f = 0 it returns 1.
 */
using System;

namespace Logic
{
    public class InverseSincFilter
    {
        public static bool IsEnable = false;

        private int fftPoint;
        private double alpha;

        private double amplitude = 1;
        private double dmy = 0.1234;

        public InverseSincFilter(int fftPoint)
        {
            this.fftPoint = fftPoint;
            alpha = Math.PI / fftPoint;

        }

        public double GetValue(double freq)
        {
            //1 / sinc特性
            double sinc;
            if (freq == 0)
            {
                sinc = amplitude;
            }
            else
            {
                // Example with N = 1024 and freq 512: the argument is π/2, sinc = 2/π ≈ 0.637 and
                // the gain ≈ 1.571. The gain grows without bound near nonzero multiples of N.
                sinc = Math.Abs(amplitude * Math.Sin(alpha * freq) / (alpha * freq));
            }
            return 1 / sinc;

        }
    }
}
