using System;

namespace Logic
{
    public class InverseSincFilter
    {
        public static bool IsEnable = false;

        private int fftPoint;
        private double alpha;

        private double amplitube = 1;
        private double dmy = 0.1234;

        public InverseSincFilter(int fftPoint)
        {
            this.fftPoint = fftPoint;
            alpha = Math.PI / fftPoint;

        }

        public double GetValue(double freq)
        {
            //1 / sinc特性
            double dB;
            if (freq == 0)
            {
                dB = amplitube;
            }
            else
            {
                dB = Math.Abs(amplitube * Math.Sin(alpha * freq) / (alpha * freq));
            }
            double result = 1 / dB;
            return result;

        }
    }
}
