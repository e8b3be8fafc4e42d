/*
 * Piecewise-constant gain table over frequency, built from bands that each have an upper and a
 * lower amplitude limit in dB around a 1 kHz centre. GetValue checks the bands in the order they
 * were added and returns the linear gain of the first one whose [MinFreq, MaxFreq) range contains
 * the frequency.
 */
using System;
using System.Collections.Generic;

namespace Logic
{
    public class OctaveFilter1
    {
        List<Unit> units = new List<Unit>();

        public OctaveFilter1()
        {
            // Arguments are (max freq, min freq, upper dB, lower dB, IsZero, IsOne). A lower limit
            // of -1000 dB is about 0 in linear terms, so such a band's gain is half its upper
            // limit; for example, -70 dB gives 10^-3.5 / 2 ≈ 0.000158.
            units.Add(new Unit(10, double.NegativeInfinity, -70, -1000, true, false));
            units.Add(new Unit(100, 10, -70, -1000, true, false));
            units.Add(new Unit(184, 100, -70, -1000, true, false));
            units.Add(new Unit(325.78, 184, -61.0, -1000, true, false));
            units.Add(new Unit(529.96, 325.78, -42, -1000, true, false));
            units.Add(new Unit(771.81, 529.96, -17.5, -1000, true, false));

            units.Add(new Unit(890.90, 771.81, -2, -5.0, false, false));
            // The upper limit of 0.3 dB is 1.0351 linear and the lower limit of -1.3 dB is 0.8610,
            // so this band's gain is about 0.948. The 1 kHz band (0.3 / -0.3 dB) comes out at
            // about 1.0006.
            units.Add(new Unit(919.32, 890.90, 0.3, -1.3, false, true));
            units.Add(new Unit(947.02, 919.32, 0.3, -0.6, false, true));
            units.Add(new Unit(973.94, 947.02, 0.3, -0.4, false, true));
            units.Add(new Unit(1000.00, 973.94, 0.3, -0.3, false, true));
            units.Add(new Unit(1026.76, 1000.00, 0.3, -0.4, false, true));
            units.Add(new Unit(1055.94, 1026.76, 0.3, -0.6, false, true));
            units.Add(new Unit(1087.76, 1055.94, 0.3, -1.3, false, true));
            units.Add(new Unit(1122.46, 1087.76, -2, -5.0, false, false));

            units.Add(new Unit(1295.65, 1022.46, -17.5, -1000, true, false));
            units.Add(new Unit(1886.95, 1295.65, -42, -1000, true, false));
            units.Add(new Unit(3069.55, 1886.95, -61.0, -1000, true, false));
            units.Add(new Unit(5434.74, 3069.55, -70, -1000, true, false));
            units.Add(new Unit(10000.00, 5434.74, -70, -1000, true, false));
            units.Add(new Unit(20000.00, 10000.00, -70, -1000, true, false));
            units.Add(new Unit(double.PositiveInfinity, 20000.00, -70, -1000, true, false));
        }

        public double GetValue(double freq)
        {
            double? v;
            foreach (Unit u in units)
            {
                v = u.GetValue(freq);
                if (v != null)
                {
                    return (double)v;
                }
            }

            // The outer bands reach -∞ and +∞, so only +Infinity gets here, because MaxFreq <=
            // freq rejects it in the last band. NaN fails both comparisons and returns the first
            // band's value.
            throw new Exception("エラー");
        }


        public class Unit
        {
            public double MinFreq = 0;
            public double MaxFreq = 10;

            public double Value = 1;

            public bool IsZero = false;
            public bool IsOne = false;

            public Unit(double maxFreq, double minFreq, double maxAmp, double minAmp, bool isZero, bool isOne)
            {
                MinFreq = minFreq;
                MaxFreq = maxFreq;
                IsZero = isZero;
                IsOne = isOne;
                // The stored gain is the mean of the two limits converted from dB to linear
                // amplitude (10^(dB/20)), not the mean of the dB values.
                double minAmp2 = Math.Pow(10, minAmp / 20);
                double maxAmpp = Math.Pow(10, maxAmp / 20);
                this.Value = (maxAmpp + minAmp2) / 2;
            }

            public double? GetValue(double freq)
            {
                if (freq < MinFreq) { return null; }
                if (MaxFreq <= freq) { return null; }
                return Value;
            }
        }
    }
}
