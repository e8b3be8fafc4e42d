/*
 * Models a band-pass response as a table of frequency points, each with upper and lower dB limits.
 * GetValue returns a linear gain for a frequency by interpolating in dB between the midpoints of
 * those limits at the neighbouring points. Points marked IsZero form the stop band: between two of
 * them, and outside the table's range, the result is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Logic
{
    public class OctaveFilter2
    {
        public static bool IsEnable;
        public class Unit
        {
            public double Freq = 0;
            public double Value = 1;
            public bool IsZero = false;
            public bool IsOne = false;

            public Unit(double freq, double maxAmp, double minAmp, bool isZero, bool isOne)
            {
                Freq = freq;
                IsZero = isZero;
                IsOne = isOne;
                // The curve follows the centre of the tolerance band. Limits 0.3 and −1.3 give
                // −0.5 dB, and the −1000 lower limits put stop-band points near −535 dB.
                Value = (maxAmp + minAmp) / 2;
            }
        }

        /// <summary>
        /// Must stay sorted by ascending Freq, because GetValue takes the last point below freq as
        /// the left neighbour.
        /// </summary>
        private List<Unit> units = new List<Unit>();

        public OctaveFilter2()
        {
            units.Add(new Unit(10, -70, -1000, true, false));
            units.Add(new Unit(100, -70, -1000, true, false));
            units.Add(new Unit(184, -70, -1000, true, false));
            units.Add(new Unit(325.78, -61, -1000, true, false));
            units.Add(new Unit(529.96, -42, -1000, true, false));
            units.Add(new Unit(771.81, -17.5, -1000, true, false));
            units.Add(new Unit(880, -6, -6, false, false));
            units.Add(new Unit(890.9, -2, -5, false, false));
            units.Add(new Unit(919.32, 0.3, -1.3, false, true));
            units.Add(new Unit(947.02, 0.3, -0.6, false, true));
            units.Add(new Unit(973.94, 0.3, -0.4, false, true));
            units.Add(new Unit(1000, 0.3, -0.3, false, true));
            units.Add(new Unit(1026.76, 0.3, -0.4, false, true));
            units.Add(new Unit(1055.94, 0.3, -0.6, false, true));
            units.Add(new Unit(1087.76, 0.3, -1.3, false, true));
            units.Add(new Unit(1122.46, -2, -5, false, false));
            units.Add(new Unit(1140, -6, -6, false, false));
            units.Add(new Unit(1295.65, -17.5, -1000, true, false));
            units.Add(new Unit(1886.95, -42, -1000, true, false));
            units.Add(new Unit(3069.55, -61, -1000, true, false));
            units.Add(new Unit(5434.74, -70, -1000, true, false));
            units.Add(new Unit(10000, -70, -1000, true, false));
            units.Add(new Unit(20000, -70, -1000, true, false));
        }


        public double GetValue(double freq)
        {
            int prevIndex = 0;
            int nextIndex = 0;

            // prevIndex ends at the last point with Freq strictly below freq, and nextIndex one
            // past it. The loop always scans the whole table.
            for (int i = 0; i < units.Count; i++)
            {
                if (units[i].Freq < freq)
                {
                    nextIndex = i + 1;
                    prevIndex = i;
                }
            }

            //左を超えた
            if (nextIndex == 0)
            {
                // freq is at or below the first point, 10.
                return 0;

            }

            //右を超えた
            if (nextIndex == units.Count)
            {
                // freq is above the last point, 20000.
                return 0;

            }

            var next = units[nextIndex];
            var prev = units[prevIndex];

            if (next.IsZero && prev.IsZero)
            {
                // Both neighbours are in the stop band. Any freq above 10 and up to 771.81 lands
                // here.
                return 0;
            }

            // Example freq 1000: prev is 973.94 (−0.05 dB) and next is 1000 (0 dB), so rate = 1
            // and the result is 10^0 = 1. At 880 the rate against 771.81 is 1, giving −6 dB ≈
            // 0.501.
            var rate = (freq - prev.Freq) / (next.Freq - prev.Freq);

            var resultAmp = rate * (next.Value - prev.Value) + prev.Value;

            var result = Math.Pow(10, resultAmp / 20);


            return result;
        }

    }
}
