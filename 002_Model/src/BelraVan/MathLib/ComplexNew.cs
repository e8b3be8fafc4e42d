using System;
namespace BelraVan.MathLib
{
    public class ComplexNew
    {
        public double R;
        public double I;

        public ComplexNew()
        {
            R = I = 0;
        }

        public ComplexNew(ComplexNew other)
        {
            R = other.R;
            I = other.I;
        }

        public override string ToString()
        {
            return R.ToString() + (I < 0 ? "" : "+") + I.ToString() + "i";
        }


        public ComplexNew(double cr, double ci)
        {
            R = cr;
            I = ci;
        }

        /// <summary>
        /// Squared magnitude. abs takes its root and pow2 squares it again, so 3+4i gives 25, 5 and
        /// 625.
        /// </summary>
        public double norm { get { return R * R + I * I; } }
        public double abs { get { return Math.Sqrt(norm); } }
        public double pow2 { get { return Math.Pow(norm, 2); } }
        /// <summary>
        /// Adds a to the conjugate of b: (1+2i) and (3+4i) give 4-2i.
        /// </summary>
        public static ComplexNew raim(ComplexNew a, ComplexNew b) //a + b~ 該当地がなかったので仮置きする。
        {
            return new ComplexNew(a.R + b.R, a.I - b.I);
        }
        /// <summary>
        /// Subtracts the conjugate of b from a: the same inputs give -2+6i.
        /// </summary>
        public static ComplexNew rmia(ComplexNew a, ComplexNew b) //a - b~ 該当地がなかったので仮置きする。
        {
            return new ComplexNew(a.R - b.R, a.I + b.I);
        }
        /// <summary>
        /// Euler form: e^R times (cos I + i sin I).
        /// </summary>
        public static ComplexNew Exp(ComplexNew c)
        {
            double tmp = Math.Exp(c.R);
            return new ComplexNew(tmp * Math.Cos(c.I), tmp * Math.Sin(c.I));
        }

        /// <summary>
        /// Each read builds a fresh object, so changing its fields never alters later reads.
        /// </summary>
        public static ComplexNew Zero { get { return new ComplexNew(0, 0); } }
        public static ComplexNew One { get { return new ComplexNew(1, 0); } }
        public static ComplexNew im { get { return new ComplexNew(0, 1); } }

        #region static operator

        public static ComplexNew operator ~(ComplexNew a)
        {
            return new ComplexNew(a.R, -a.I);
        }

        public static ComplexNew operator +(ComplexNew a, ComplexNew b)
        {
            return new ComplexNew(a.R + b.R, a.I + b.I);
        }

        public static ComplexNew operator -(ComplexNew a, ComplexNew b)
        {
            return new ComplexNew(a.R - b.R, a.I - b.I);
        }

        public static ComplexNew operator *(ComplexNew a, ComplexNew b)
        {
            return new ComplexNew(a.R * b.R - a.I * b.I, a.R * b.I + b.R * a.I);
        }

        /// <summary>
        /// Multiplies by the conjugate of b and divides by |b|^2. A zero b makes drr zero, which
        /// gives infinite or NaN parts under double arithmetic.
        /// </summary>
        public static ComplexNew operator /(ComplexNew a, ComplexNew b)
        {
            double drr = Math.Pow(b.R, 2) + Math.Pow(b.I, 2);
            double ddr = (a.R * b.R + a.I * b.I) / drr;
            double ddi = (a.I * b.R - a.R * b.I) / drr;
            return new ComplexNew(ddr, ddi);
        }

        #endregion
    }
}
