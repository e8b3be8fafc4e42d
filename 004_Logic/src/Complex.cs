/*
 * Complex numbers with public, mutable real and imaginary fields, used by the wave and spectrum
 * code for frequency-domain arithmetic. Values are built from rectangular parts or from magnitude
 * and angle, combined through operators or static helpers that each return a new instance, and
 * read back as power, magnitude or phase. GetPhase handles a zero real part itself and leaves the
 * quadrant work to getPhaseOld. CalcAverage and GetComplexArray work on whole arrays, for
 * smoothing and for lifting real samples into complex form.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Logic
{
    public class Complex
    {
        /// <summary>
        /// The fields are public and mutable, so every holder of the same instance sees in-place
        /// changes made through any reference to it.
        /// </summary>
        public double R;
        public double I;

        public Complex()
        {
            R = I = 0;
        }
        public Complex(Complex other)
        {
            R = other.R;
            I = other.I;
        }

        /// <summary>
        /// Polar to rectangular form, with phase in radians. power is used as the magnitude, not
        /// squared, so GetComplex(2, π/2) gives about 0+2i.
        /// </summary>
        public static Complex GetComplex(double power, double phase)
        {
            double cr = power * Math.Cos(phase);
            double ci = power * Math.Sin(phase);

            return new Complex(cr, ci);
        }

        public override string ToString()
        {
            // A non-negative imaginary part gets an explicit plus sign, and a negative one relies
            // on its own minus. So (1,-2) prints as 1-2i and (1,0) as 1+0i.
            return
                    R.ToString() +
                    (I < 0 ? "" : "+") +
                    I.ToString()
                    + "i"
                    ;
        }

        internal static Complex Division(Complex n, Complex d)
        {
            // Divides by multiplying by the conjugate of d over |d|². A zero divisor makes the
            // denominator 0, and the double division then yields NaN or infinity instead of
            // throwing.
            double denominator = Math.Pow(d.R, 2) + Math.Pow(d.I, 2);
            double re = (n.R * d.R + n.I * d.I) / denominator;
            double im = (n.I * d.R - n.R * d.I) / denominator;

            return new Complex(re, im);
        }

        internal static Complex Multiply(Complex c1, Complex c2)
        {
            double re = c1.R * c2.R - c1.I * c2.I;
            double im = c1.R * c2.I + c1.I * c2.R;
            return new Complex(re, im);
        }

        public Complex(double cr, double ci)
        {
            R = cr;
            I = ci;
        }

        /// <summary>
        /// norm is the squared magnitude, the same value as GetPower. abs takes its square root.
        /// </summary>
        public double norm { get { return (R * R + I * I); } }

        public double GetPower()
        {
            return R * R + I * I;
        }


        public double getPhaseNormal()
        {
            return Math.Atan(I / R);
        }
        public double getPhaseNew2()
        {
            // Folds the angle by whole multiples of π/2. For example, x of 2.0 gives n=1 and
            // returns 2.0-1.571≈0.429.
            double x = Math.Atan(I / R);
            double threshold = Math.PI / 2;
            if (threshold < x)
            {
                int n = (int)(x / threshold);
                return x - n * threshold;
            }
            else if (x < -1 * threshold)
            {
                int n = (int)(-1 * x / threshold);
                return x + n * threshold;
            }
            else
                return x;
        }

        public double getPhaseNew3()
        {
            var phi = Math.Atan(I / R);
            // The round trip through Tan and Atan returns the principal angle in -π/2..π/2.
            var tan = Math.Tan(phi);
            return Math.Atan(tan);
        }
        public double getPhaseNew1()
        {
            double x = Math.Atan(I / R);
            if (Math.PI < x)
            {
                int n = (int)(x / Math.PI);
                return x - n * Math.PI;
            }
            else if (x < -Math.PI)
            {
                int n = (int)(-1 * x / Math.PI);
                return x + n * Math.PI;
            }
            else
                return x;
        }




        /// <summary>
        /// System.Mathで求めた値を直感的に分かりやすいものに置換する方法。
        /// 位相は-π～π(-180度～180度)の範囲になる。
        /// </summary>
        public double getPhaseOld()
        {
            if (0 < R)
            {
                if (0 < I) // 第一象限
                {
                    return Math.Atan(I / R);
                }
                else // 第四象限
                {
                    return Math.Atan(I / R);
                }
            }
            else
            {
                if (0 < I) // 第2象限
                {
                    return Math.PI + Math.Atan(I / R);
                }
                else // 第3象限
                {
                    return -Math.PI + Math.Atan(I / R);
                }
            }
        }
        public double GetPhase()
        {
            if (R == 0)
            {
                if (0 <= I)
                {
                    return Math.PI / 2;
                }
                else
                {
                    return -Math.PI / 2;
                }
            }
            else
            {
                return getPhaseOld();
            }
        }

        public double abs { get { return Math.Sqrt(GetPower()); } }
        /// <summary>
        /// Squares the power, which gives |z|⁴. For example, (1,1) has power 2 and pow2 4.
        /// </summary>
        public double pow2 { get { return Math.Pow(GetPower(), 2); } }

        /// <summary>
        /// raim returns a + conj(b): real parts added, imaginary parts subtracted. rmia below
        /// returns a - conj(b).
        /// </summary>
        public static Complex raim(Complex a, Complex b)
        {
            return new Complex(a.R + b.R, a.I - b.I);
        }
        public static Complex rmia(Complex a, Complex b)
        {
            return new Complex(a.R - b.R, a.I + b.I);
        }

        /// <summary>
        /// Returns the complex conjugate, the same result as operator ~.
        /// </summary>
        internal Complex CreateHukusoKyoyaku()
        {
            return new Complex(R, -1 * I);
        }

        public static Complex Exp(Complex c)
        {
            // Euler form: e^R·(cos I + i·sin I).
            double er = Math.Exp(c.R);
            return new Complex(er * Math.Cos(c.I), er * Math.Sin(c.I));
        }
        /// <summary>
        /// Zero, One and im build a fresh instance on every access, so mutating one returned object
        /// does not affect later reads.
        /// </summary>
        public static Complex Zero { get { return new Complex(0, 0); } }
        public static Complex One { get { return new Complex(1, 0); } }
        public static Complex im { get { return new Complex(0, 1); } }

        public static Complex operator ~(Complex a)
        {
            return new Complex(a.R, -a.I);
        }
        public static Complex operator +(Complex a, Complex b)
        {
            return new Complex(a.R + b.R, a.I + b.I);
        }

        public static Complex operator -(Complex a, Complex b)
        {
            return new Complex(a.R - b.R, a.I - b.I);
        }

        public static Complex operator *(Complex a, Complex b)
        {
            return new Complex(a.R * b.R - a.I * b.I, a.R * b.I + b.R * a.I);
        }

        public static Complex operator /(Complex a, Complex b)
        {
            double denominator = Math.Pow(b.R, 2) + Math.Pow(b.I, 2);
            double re = (a.R * b.R + a.I * b.I) / denominator;
            double im = (a.I * b.R - a.R * b.I) / denominator;

            return new Complex(re, im);
        }

        /// <summary>
        /// Computes 1/z as conj(z)/|z|². Unlike the / operator and Division, a zero input returns 0
        /// instead of NaN or infinity.
        /// </summary>
        internal static Complex GetInverse(Complex input)
        {
            double denominator = Math.Pow(input.R, 2) + Math.Pow(input.I, 2);
            if (denominator == 0) return new Complex(0, 0);
            double x = input.R / denominator;
            double y = -input.I / denominator;
            return new Complex(x, y);
        }


        internal static Complex CalcAverage(Complex[] array, int index, int averagePoint)
        {
            // With averagePoint of 1 or less, returns the array element itself, not a copy.
            if (averagePoint <= 1) return array[index];
            List<double> iList = new List<double>();
            List<double> jList = new List<double>();

            // The window starts averagePoint/2 entries before index, and entries outside the array
            // are skipped, so averages at the edges use fewer points. For example, index 0 with
            // averagePoint 4 visits -2..1 and averages only entries 0 and 1. If no entry falls in
            // range, Average throws on the empty list.
            for (int i = 0; i < averagePoint; i++)
            {
                int ii = index - averagePoint / 2 + i;
                if (ii < 0 || array.Length <= ii) continue;

                iList.Add(array[ii].R);
                jList.Add(array[ii].I);
            }

            Complex output = new Complex();
            output.R = iList.Average();
            output.I = jList.Average();

            return output;
        }

        /// <summary>
        /// Each output element has an imaginary part of 0.
        /// </summary>
        public static Complex[] GetComplexArray(double[] input)
        {
            Complex[] output = new Complex[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                output[i] = new Complex(input[i], 0);
            }
            return output;
        }
    }
}
