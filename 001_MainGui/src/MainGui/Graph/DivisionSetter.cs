/*
 * Builds lists of Division entries that define the step sizes of a graph axis. Each entry carries
 * a step size, a label, a window count, a scroll step count, a scroll range and two formatter
 * delegates. Fixed lists use getDivision or getFullDivision with hard-coded ranges. The
 * range-driven lists first repair or round the input range, then offer each candidate of a 1-2-5
 * series to addZDivision, which drops steps that give too few or too many scroll steps. The scale
 * and value helpers at the top rescale a number by an SI factor and format it, and are handed to
 * entries as delegates.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GraphLib;

namespace MainGui.Graph
{
    /// <summary>
    /// All members are static and the only fields are two format constants, so the methods can be
    /// called in any order. Every Create method builds and returns a new list on each call. Linear
    /// lists come ordered from the finest step to the coarsest.
    /// </summary>
    public static class DivisionSetter
    {
        /// <summary>
        /// Custom numeric format for tick labels that rounds to a whole number. For example,
        /// getMiliScaleString(0.0256) gives 25.6 and then "26".
        /// </summary>
        private const string scaleString = "0";
        /// <summary>
        /// Format with exactly three decimals. It is used by the value helpers and stored as
        /// FormatString in log entries. For example, 0.0123 through getMiliValueString becomes 12.3
        /// and then "12.300".
        /// </summary>
        private const string valueString = "0.000";

        //-----------スケール-----------
        #region スケールString取得メソッド
        private static string getTeraScaleString(double value)
        {
            // Each scale helper multiplies by the reciprocal of its SI prefix and rounds through
            // scaleString, so the tick number matches a label such as "[ 100 msec/div ]". For
            // example, 0.3 s through the milli helper gives 300 and then "300". ToString uses the
            // current culture, so separators follow the user's settings.
            return (value * 1E-12).ToString(scaleString);
        }
        private static string getGigaScaleString(double value)
        {
            // Divides by 1e9 by multiplying with 1E-9. For example, a 3e9 tick shows as "3" under
            // a giga label.
            return (value * 1E-9).ToString(scaleString);
        }
        private static string getMegaScaleString(double value)
        {
            // A 2.5e6 tick gives 2.5, which the whole-number format rounds to a single digit.
            return (value * 1E-6).ToString(scaleString);
        }
        private static string getKiroScaleString(double value)
        {
            // A 1500 tick becomes 1.5 before rounding. Under a kilo label, ticks that are not
            // whole thousands therefore lose their fraction.
            return (value * 0.001).ToString(scaleString);
        }

        private static string getNormalScaleString(double value)
        {
            // Multiplying by 1 leaves the value as it is, so this helper only rounds. For example,
            // 2.4 becomes "2".
            return (value * 1).ToString(scaleString);
        }

        private static string getMiliScaleString(double value)
        {
            // Milli ticks are rescaled by 1000. For example, 0.02 becomes "20" under an m/div
            // label.
            return (value * 1000).ToString(scaleString);
        }
        private static string getMicroScaleString(double value)
        {
            // A 2e-6 tick is multiplied by 1e6 and prints as "2" under a u/div label.
            return (value * 1E+6).ToString(scaleString);
        }
        private static string getNanoScaleString(double value)
        {
            // Nano ticks are multiplied by 1e9. For example, 5e-9 is printed as "5".
            return (value * 1E+9).ToString(scaleString);
        }
        private static string getExpornentScaleString(double value)
        {
            // Uses the standard "e1" format, which gives one digit after the point and, in .NET,
            // at least three exponent digits. For example, 0.00005 gives "5.0e-005".
            return (value * 1).ToString("e1");
        }
        #endregion

        //-----------値-----------
        #region 値String取得メソッド
        private static string getTeraValueString(double value)
        {
            // The value helpers use the same factors as the scale helpers but keep three decimals
            // through valueString, so a readout shows more detail than the rounded tick. For
            // example, 0.01234 through the milli helper gives 12.34 and then "12.340".
            return (value * 1E-12).ToString(valueString);
        }
        private static string getGigaValueString(double value)
        {
            return (value * 1E-9).ToString(valueString);
        }
        private static string getMegaValueString(double value)
        {
            return (value * 1E-6).ToString(valueString);
        }
        private static string getKiroValueString(double value)
        {
            // Kilo readout: 1234 becomes 1.234, then "1.234".
            return (value * 0.001).ToString(valueString);
        }
        private static string getNormalValueString(double value)
        {
            // Plain readout with three decimals: 2.4 gives "2.400" where the scale helper gave
            // "2".
            return (value * 1).ToString(valueString);
        }

        private static string getMiliValueString(double value)
        {
            // Milli readout: 0.5 becomes 500 and then "500.000".
            return (value * 1000).ToString(valueString);
        }
        private static string getMicroValueString(double value)
        {
            // Micro readout: 0.0000025 becomes about 2.5, printed as "2.500".
            return (value * 1E+6).ToString(valueString);
        }
        private static string getNanoValueString(double value)
        {
            return (value * 1E+9).ToString(valueString);
        }

        private static string getExpornentValueString(double value)
        {
            // Same exponent format as getExpornentScaleString, so tick and readout strings are
            // identical.
            return (value * 1).ToString("e1");
        }
        #endregion

        /// <summary>
        /// Ten fixed steps from 100 mΩ to 100 Ω, each over -1000..1000 through getDivision. The
        /// three sub-ohm steps use the milli helpers and the rest use the plain ones.
        /// </summary>
        public static List<Division> CreateSpeakerZLinearDivList()
        {
            List<Division> ret = new List<Division>();

            // Span 2000. The finest step gives about 2000 / 0.1 = 20000 scroll steps, far below
            // int.MaxValue, so getDivision never narrows these entries. The 1 Ω entry gets
            // ScrollMaxCount 2000 + 1 = 2001.
            double max = 1000;
            double min = -1000;
            // Each call pairs a step with its label and with the helper pair whose factor matches
            // the label's prefix.
            ret.Add(getDivision(0.1, min, max, "[ 100 mΩ/div ]",
                getMiliScaleString, getMiliValueString));
            ret.Add(getDivision(0.2, min, max, "[ 200 mΩ/div ]",
                getMiliScaleString, getMiliValueString));
            ret.Add(getDivision(0.5, min, max, "[ 500 mΩ/div ]",
                getMiliScaleString, getMiliValueString));
            ret.Add(getDivision(1, min, max, "[ 1 Ω/div ]",
                getNormalScaleString, getNormalValueString));
            ret.Add(getDivision(2, min, max, "[ 2 Ω/div ]",
                getNormalScaleString, getNormalValueString));
            ret.Add(getDivision(5, min, max, "[ 5 Ω/div ]",
                getNormalScaleString, getNormalValueString));
            ret.Add(getDivision(10, min, max, "[ 10 Ω/div ]",
                getNormalScaleString, getNormalValueString));
            ret.Add(getDivision(20, min, max, "[ 20 Ω/div ]",
                getNormalScaleString, getNormalValueString));
            ret.Add(getDivision(50, min, max, "[ 50 Ω/div ]",
                getNormalScaleString, getNormalValueString));
            ret.Add(getDivision(100, min, max, "[ 100 Ω/div ]",
                getNormalScaleString, getNormalValueString));

            return ret;
        }
        /// <summary>
        /// Thirty-nine fixed steps from 0.1 mΩ to 500 MΩ, in four prefix groups of 12, 9, 9 and 9,
        /// all over the same ±1e10 range.
        /// </summary>
        public static List<Division> CreateZLinearDivList()
        {
            List<Division> ret = new List<Division>();

            // With a span of 2e10, every step up to 5 Ω gives at least int.MaxValue scroll steps
            // and is narrowed by getDivision. For 0.1 mΩ the limit is 0.0001 × 536870911, about
            // 53687 Ω, so that entry scrolls only over about ±53687. From 10 Ω up, 2e10 / 10 = 2e9
            // stays below int.MaxValue and the full ±1e10 range is kept.
            double max = 10000000000;
            double min = -10000000000;
            // Steps below 1 Ω use the milli helpers, so ticks and readouts are expressed in mΩ
            // like their labels.
            ret.Add(getDivision(0.0001, min, max, "[ 0.1 mΩ/div ]",
                getMiliScaleString, getMiliValueString));
            ret.Add(getDivision(0.0002, min, max, "[ 0.2 mΩ/div ]",
                getMiliScaleString, getMiliValueString));
            ret.Add(getDivision(0.0005, min, max, "[ 0.5 mΩ/div ]",
                getMiliScaleString, getMiliValueString));
            ret.Add(getDivision(0.001, min, max, "[ 1 mΩ/div ]",
                getMiliScaleString, getMiliValueString));
            ret.Add(getDivision(0.002, min, max, "[ 2 mΩ/div ]",
                getMiliScaleString, getMiliValueString));
            ret.Add(getDivision(0.005, min, max, "[ 5 mΩ/div ]",
                getMiliScaleString, getMiliValueString));
            ret.Add(getDivision(0.01, min, max, "[ 10 mΩ/div ]",
                getMiliScaleString, getMiliValueString));
            ret.Add(getDivision(0.02, min, max, "[ 20 mΩ/div ]",
                getMiliScaleString, getMiliValueString));
            ret.Add(getDivision(0.05, min, max, "[ 50 mΩ/div ]",
                getMiliScaleString, getMiliValueString));
            ret.Add(getDivision(0.1, min, max, "[ 100 mΩ/div ]",
                getMiliScaleString, getMiliValueString));
            ret.Add(getDivision(0.2, min, max, "[ 200 mΩ/div ]",
                getMiliScaleString, getMiliValueString));
            ret.Add(getDivision(0.5, min, max, "[ 500 mΩ/div ]",
                getMiliScaleString, getMiliValueString));

            // From 1 Ω to 500 Ω the plain helpers print values unscaled.
            ret.Add(getDivision(1, min, max, "[ 1 Ω/div ]",
                getNormalScaleString, getNormalValueString));
            ret.Add(getDivision(2, min, max, "[ 2 Ω/div ]",
                getNormalScaleString, getNormalValueString));
            ret.Add(getDivision(5, min, max, "[ 5 Ω/div ]",
                getNormalScaleString, getNormalValueString));
            ret.Add(getDivision(10, min, max, "[ 10 Ω/div ]",
                getNormalScaleString, getNormalValueString));
            ret.Add(getDivision(20, min, max, "[ 20 Ω/div ]",
                getNormalScaleString, getNormalValueString));
            ret.Add(getDivision(50, min, max, "[ 50 Ω/div ]",
                getNormalScaleString, getNormalValueString));
            ret.Add(getDivision(100, min, max, "[ 100 Ω/div ]",
                getNormalScaleString, getNormalValueString));
            ret.Add(getDivision(200, min, max, "[ 200 Ω/div ]",
                getNormalScaleString, getNormalValueString));
            ret.Add(getDivision(500, min, max, "[ 500 Ω/div ]",
                getNormalScaleString, getNormalValueString));

            // From 1 kΩ the kilo helpers divide by 1000. For example, a 20000 tick reads "20"
            // under "[ 10 kΩ/div ]".
            ret.Add(getDivision(1000, min, max, "[ 1 kΩ/div ]",
                getKiroScaleString, getKiroValueString));
            ret.Add(getDivision(2000, min, max, "[ 2 kΩ/div ]",
                getKiroScaleString, getKiroValueString));
            ret.Add(getDivision(5000, min, max, "[ 5 kΩ/div ]",
                getKiroScaleString, getKiroValueString));
            ret.Add(getDivision(10000, min, max, "[ 10 kΩ/div ]",
                getKiroScaleString, getKiroValueString));
            ret.Add(getDivision(20000, min, max, "[ 20 kΩ/div ]",
                getKiroScaleString, getKiroValueString));
            ret.Add(getDivision(50000, min, max, "[ 50 kΩ/div ]",
                getKiroScaleString, getKiroValueString));
            ret.Add(getDivision(100000, min, max, "[ 100 kΩ/div ]",
                getKiroScaleString, getKiroValueString));
            ret.Add(getDivision(200000, min, max, "[ 200 kΩ/div ]",
                getKiroScaleString, getKiroValueString));
            ret.Add(getDivision(500000, min, max, "[ 500 kΩ/div ]",
                getKiroScaleString, getKiroValueString));

            // Mega group: ticks are divided by 1e6. At 500 MΩ, 2e10 / 5e8 = 40 steps, so
            // ScrollMaxCount is 41.
            ret.Add(getDivision(1000000, min, max, "[ 1 MΩ/div ]",
                getMegaScaleString, getMegaValueString));
            ret.Add(getDivision(2000000, min, max, "[ 2 MΩ/div ]",
                getMegaScaleString, getMegaValueString));
            ret.Add(getDivision(5000000, min, max, "[ 5 MΩ/div ]",
                getMegaScaleString, getMegaValueString));
            ret.Add(getDivision(10000000, min, max, "[ 10 MΩ/div ]",
                getMegaScaleString, getMegaValueString));
            ret.Add(getDivision(20000000, min, max, "[ 20 MΩ/div ]",
                getMegaScaleString, getMegaValueString));
            ret.Add(getDivision(50000000, min, max, "[ 50 MΩ/div ]",
                getMegaScaleString, getMegaValueString));
            ret.Add(getDivision(100000000, min, max, "[ 100 MΩ/div ]",
                getMegaScaleString, getMegaValueString));
            ret.Add(getDivision(200000000, min, max, "[ 200 MΩ/div ]",
                getMegaScaleString, getMegaValueString));
            ret.Add(getDivision(500000000, min, max, "[ 500 MΩ/div ]",
                getMegaScaleString, getMegaValueString));

            return ret;
        }

        /// <summary>
        /// Builds steps from 1 n to 1 G per division for inputMin..inputMax. The range is repaired
        /// first, then each candidate is offered to addZDivision, which keeps only those with 10 to
        /// int.MaxValue - 1 scroll steps. The result stays ordered from finest to coarsest, but
        /// which units survive, and so the index of each entry, depends on the range.
        /// </summary>
        internal static List<Division> CreateImvsImpsDivList(double inputMin, double inputMax)
        {
            // An inverted range becomes a one-unit range starting at inputMin. This check runs
            // before the infinity checks, so with inputMin = -∞ the test inputMax < -∞ is false
            // and nothing changes here.
            if (inputMax < inputMin)
            {
                inputMax = inputMin + 1;
            }

            // Infinite ends become ±10E+6, that is ±1e7, so the division inside addZDivision stays
            // finite. With both ends infinite the range is -1e7..1e7.
            if (inputMin == double.NegativeInfinity)
            {
                inputMin = -10E+6;
            }

            if (inputMax == double.PositiveInfinity)
            {
                inputMax = 10E+6;
            }

            List<Division> ret = new List<Division>();
            //最大最小が同じになってしまった場合は、レンジを作る
            if (inputMin == inputMax)
            {
                // Widening a zero-width range to a span of 1 lets the fine steps qualify. For
                // example, with inputMin 5 and unit 0.1 the start is 5 and the count is ceil(1 /
                // 0.1) + 1 = 11, so the entry is kept. Unit 1 gives only 2 steps and is dropped.
                inputMax = inputMin + 1;
            }

            // Every candidate sees the same repaired range. The n, u, m, plain, k, M and G groups
            // change only the label and the helper pair, so each tick is printed in the unit of
            // its own prefix.
            addZDivision(ret, inputMin, inputMax, 0.000000001, "[1 n/div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000002, "[2 n/div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000005, "[5 n/div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000010, "[10 n/div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000020, "[20 n/div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000050, "[50 n/div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000100, "[100 n/div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000200, "[200 n/div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000500, "[500 n/div]", getNanoScaleString, getNanoValueString);

            // Micro group. For a range of 0..1, a 1e-6 step starts at -1e-6 and needs about 1e6 +
            // 2 scroll steps, well within the accepted band.
            addZDivision(ret, inputMin, inputMax, 0.000001, "[1 u/div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000002, "[2 u/div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000005, "[5 u/div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000010, "[10 u/div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000020, "[20 u/div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000050, "[50 u/div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000100, "[100 u/div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000200, "[200 u/div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000500, "[500 u/div]", getMicroScaleString, getMicroValueString);

            // Milli group. For 0..1, the 100 m step starts at -0.1 and needs ceil(1.1 / 0.1) + 1,
            // about 12, and is kept. The 200 m step needs ceil(1.2 / 0.2) + 1 = 7 and is dropped.
            addZDivision(ret, inputMin, inputMax, 0.001, "[1 m/div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.002, "[2 m/div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.005, "[5 m/div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.010, "[10 m/div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.020, "[20 m/div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.050, "[50 m/div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.100, "[100 m/div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.200, "[200 m/div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.500, "[500 m/div]", getMiliScaleString, getMiliValueString);

            // For a range of 0..1 every step from 1 upward gives at most ceil(2) + 1 = 3 scroll
            // steps, so none of these is kept for such a range.
            addZDivision(ret, inputMin, inputMax, 1, "[1 /div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 2, "[2 /div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 5, "[5 /div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 10, "[10 /div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 20, "[20 /div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 50, "[50 /div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 100, "[100 /div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 200, "[200 /div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 500, "[500 /div]", getNormalScaleString, getNormalValueString);

            addZDivision(ret, inputMin, inputMax, 1000, "[1 k/div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 2000, "[2 k/div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 5000, "[5 k/div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 10000, "[10 k/div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 20000, "[20 k/div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 50000, "[50 k/div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 100000, "[100 k/div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 200000, "[200 k/div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 500000, "[500 k/div]", getKiroScaleString, getKiroValueString);


            addZDivision(ret, inputMin, inputMax, 1000000, "[1 M/div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 2000000, "[2 M/div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 5000000, "[5 M/div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 10000000, "[10 M/div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 20000000, "[20 M/div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 50000000, "[50 M/div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 100000000, "[100 M/div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 200000000, "[200 M/div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 500000000, "[500 M/div]", getMegaScaleString, getMegaValueString);

            // The 1 G step is kept only when ceil((inputMax - start) / 1e9) + 1 reaches 10, that
            // is, when inputMax lies more than 8e9 above start.
            addZDivision(ret, inputMin, inputMax, 1000000000, "[1 G/div]", getGigaScaleString, getGigaValueString);


            
            //scaleがなかったら例外
            if (ret.Count == 0)
            {
                // Reached when every candidate was dropped. For example, inputMin 0 with inputMax
                // 1e-12 gives 3 steps for every unit, and a span of 1e19 gives at least
                // int.MaxValue steps even at 1 G.
                throw new Exception("スケールが不正");
            }
            return ret;
        }

        /// <summary>
        /// Same range repair and candidate steps as CreateImvsImpsDivList, but labelled with powers
        /// of ten instead of prefixes. Only the labels and the exception text differ.
        /// </summary>
        internal static List<Division> CreateAmpLinearDivList(
            double inputMin, double inputMax)
        {
            if (inputMax < inputMin)
            {
                inputMax = inputMin + 1;
            }

            // With inputMin = -∞ and a finite inputMax the range becomes -1e7..inputMax. If
            // inputMax is below -1e7 the range stays inverted because the inversion check already
            // ran. Every candidate then gets at most 3 steps, so this path ends in the exception.
            if (inputMin == double.NegativeInfinity)
            {
                inputMin = -10E+6;
            }

            if (inputMax == double.PositiveInfinity)
            {
                inputMax = 10E+6;
            }

            List<Division> ret = new List<Division>();
            //最大最小が同じになってしまった場合は、レンジを作る
            if (inputMin == inputMax)
            {
                inputMax = inputMin + 1;
            }

            // The label names the factor as a power of ten, while the helpers still rescale by the
            // matching prefix. A 1e-6 tick therefore reads as "1" under "[1e-6/div]".
            addZDivision(ret, inputMin, inputMax, 0.000000001, "[1e-9/div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000002, "[2e-9/div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000005, "[5e-9/div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000010, "[10e-9/div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000020, "[20e-9/div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000050, "[50e-9/div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000100, "[100e-9/div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000200, "[200e-9/div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000500, "[500e-9/div]", getNanoScaleString, getNanoValueString);

            addZDivision(ret, inputMin, inputMax, 0.000001, "[1e-6/div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000002, "[2e-6/div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000005, "[5e-6/div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000010, "[10e-6/div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000020, "[20e-6/div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000050, "[50e-6/div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000100, "[100e-6/div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000200, "[200e-6/div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000500, "[500e-6/div]", getMicroScaleString, getMicroValueString);

            addZDivision(ret, inputMin, inputMax, 0.001, "[1e-3/div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.002, "[2e-3/div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.005, "[5e-3/div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.010, "[10e-3/div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.020, "[20e-3/div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.050, "[50e-3/div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.100, "[100e-3/div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.200, "[200e-3/div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.500, "[500e-3/div]", getMiliScaleString, getMiliValueString);

            addZDivision(ret, inputMin, inputMax, 1, "[1e+0/div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 2, "[2e+0/div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 5, "[5e+0/div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 10, "[10e+0/div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 20, "[20e+0/div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 50, "[50e+0/div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 100, "[100e+0/div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 200, "[200e+0/div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 500, "[500e+0/div]", getNormalScaleString, getNormalValueString);

            // The e+3 group uses the kilo helpers. A 5000 tick prints "5" beside "[5e+3/div]".
            addZDivision(ret, inputMin, inputMax, 1000, "[1e+3/div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 2000, "[2e+3/div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 5000, "[5e+3/div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 10000, "[10e+3/div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 20000, "[20e+3/div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 50000, "[50e+3/div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 100000, "[100e+3/div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 200000, "[200e+3/div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 500000, "[500e+3/div]", getKiroScaleString, getKiroValueString);


            addZDivision(ret, inputMin, inputMax, 1000000, "[1e+6/div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 2000000, "[2e+6/div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 5000000, "[5e+6/div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 10000000, "[10e+6/div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 20000000, "[20e+6/div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 50000000, "[50e+6/div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 100000000, "[100e+6/div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 200000000, "[200e+6/div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 500000000, "[500e+6/div]", getMegaScaleString, getMegaValueString);

            addZDivision(ret, inputMin, inputMax, 1000000000, "[1e+9/div]", getGigaScaleString, getGigaValueString);

            //scaleがなかったら例外
            if (ret.Count == 0)
            {
                // Thrown on the same conditions as in CreateImvsImpsDivList, with its own message
                // text.
                throw new Exception("Zのスケールが不正");
            }
            return ret;
        }
        /// <summary>
        /// Widens only an equal pair of ends; it does not check for inverted or infinite ends. A
        /// finite inverted range leaves start within two steps below inputMin while inputMax is
        /// lower still, so every unit gets at most 3 scroll steps and the call ends in the
        /// exception.
        /// </summary>
        internal static List<Division> CreateMLinearDivList(double inputMin, double inputMax)
        {
            List<Division> ret = new List<Division>();

            //最大最小が同じになってしまった場合は、レンジを作る
            if (inputMin == inputMax)
            {
                inputMax = inputMin + 1;
            }

            // The labels are per second (nΩ/s up to GΩ/s), and the same addZDivision rules and
            // helper prefixes apply as for the other range-driven lists.
            addZDivision(ret, inputMin, inputMax, 0.000000001, "[1 nΩ/s /div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000002, "[2 nΩ/s /div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000005, "[5 nΩ/s /div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000010, "[10 nΩ/s /div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000020, "[20 nΩ/s /div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000050, "[50 nΩ/s /div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000100, "[100 nΩ/s /div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000200, "[200 nΩ/s /div]", getNanoScaleString, getNanoValueString);
            addZDivision(ret, inputMin, inputMax, 0.000000500, "[500 nΩ/s /div]", getNanoScaleString, getNanoValueString);

            addZDivision(ret, inputMin, inputMax, 0.000001, "[1 uΩ/s /div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000002, "[2 uΩ/s /div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000005, "[5 uΩ/s /div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000010, "[10 uΩ/s /div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000020, "[20 uΩ/s /div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000050, "[50 uΩ/s /div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000100, "[100 uΩ/s /div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000200, "[200 uΩ/s /div]", getMicroScaleString, getMicroValueString);
            addZDivision(ret, inputMin, inputMax, 0.000500, "[500 uΩ/s /div]", getMicroScaleString, getMicroValueString);

            // Milli group per second. For a range of -0.05..0.05, the 10 m step gives tmp -5 and
            // start -0.06, about 12 steps, and is kept.
            addZDivision(ret, inputMin, inputMax, 0.001, "[1 mΩ/s /div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.002, "[2 mΩ/s /div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.005, "[5 mΩ/s /div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.010, "[10 mΩ/s /div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.020, "[20 mΩ/s /div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.050, "[50 mΩ/s /div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.100, "[100 mΩ/s /div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.200, "[200 mΩ/s /div]", getMiliScaleString, getMiliValueString);
            addZDivision(ret, inputMin, inputMax, 0.500, "[500 mΩ/s /div]", getMiliScaleString, getMiliValueString);

            addZDivision(ret, inputMin, inputMax, 1, "[1 Ω/s /div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 2, "[2 Ω/s /div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 5, "[5 Ω/s /div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 10, "[10 Ω/s /div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 20, "[20 Ω/s /div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 50, "[50 Ω/s /div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 100, "[100 Ω/s /div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 200, "[200 Ω/s /div]", getNormalScaleString, getNormalValueString);
            addZDivision(ret, inputMin, inputMax, 500, "[500 Ω/s /div]", getNormalScaleString, getNormalValueString);

            addZDivision(ret, inputMin, inputMax, 1000, "[1 kΩ/s /div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 2000, "[2 kΩ/s /div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 5000, "[5 kΩ/s /div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 10000, "[10 kΩ/s /div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 20000, "[20 kΩ/s /div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 50000, "[50 kΩ/s /div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 100000, "[100 kΩ/s /div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 200000, "[200 kΩ/s /div]", getKiroScaleString, getKiroValueString);
            addZDivision(ret, inputMin, inputMax, 500000, "[500 kΩ/s /div]", getKiroScaleString, getKiroValueString);


            addZDivision(ret, inputMin, inputMax, 1000000, "[1 MΩ/s /div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 2000000, "[2 MΩ/s /div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 5000000, "[5 MΩ/s /div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 10000000, "[10 MΩ/s /div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 20000000, "[20 MΩ/s /div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 50000000, "[50 MΩ/s /div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 100000000, "[100 MΩ/s /div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 200000000, "[200 MΩ/s /div]", getMegaScaleString, getMegaValueString);
            addZDivision(ret, inputMin, inputMax, 500000000, "[500 MΩ/s /div]", getMegaScaleString, getMegaValueString);

            addZDivision(ret, inputMin, inputMax, 1000000000, "[1 GΩ/s /div]", getGigaScaleString, getGigaValueString);

            if (ret.Count == 0)
            {
                // Message differs from the other two Z-style lists, which lets a caller tell which
                // list failed.
                throw new Exception("Mのスケールが不正");
            }
            return ret;
        }

        /// <summary>
        /// Offers one candidate step to divList. It picks a start at or below inputMin that is a
        /// multiple of unit, counts the steps needed to pass inputMax, and appends a Division with
        /// a 10-step window when that count is from 10 to int.MaxValue - 1. Nothing is added
        /// otherwise, so callers can pass a whole 1-2-5 series and keep only the steps that suit
        /// the range.
        /// </summary>
        private static void addZDivision(List<Division> divList,
            double inputMin, double inputMax, double unit, string divUnitString,
            ConvertValueToStringDelegate scaleDelegate, ConvertValueToStringDelegate valueDelegate)
        {
            double start;
            // At zero the start moves one step below, so the axis opens with a negative margin.
            // For example, inputMin 0 with unit 1 gives start -1.
            if (inputMin == 0)
            {
                start = -unit;
            }
            else if (0 < inputMin)
            {
                // Casting to int truncates toward zero, which rounds a positive ratio down and
                // gives the largest multiple of unit not above inputMin. For example, inputMin 12
                // with unit 5 gives tmp 2 and start 10, while inputMin 20 with unit 5 gives start
                // 20.
                int tmp = (int)(inputMin / unit);
                if (tmp == 0)
                {
                    // When inputMin is below one step, for example 0.3 with unit 1, the start
                    // becomes -unit instead of 0, so zero and one step under it stay inside the
                    // range.
                    start = -unit;
                }
                else
                {
                    start = tmp * unit;
                }
            }
            else
            {
                // For negative values truncation rounds toward zero, that is upward, so the else
                // branch steps one unit further down. For example, inputMin -25 with unit 10 gives
                // tmp -2 and start -30.
                int tmp = (int)(inputMin / unit);
                if (tmp == 0)
                {
                    // A negative inputMin smaller in size than one step, such as -0.3 with unit 1,
                    // also gets start -1, the same as a small positive inputMin.
                    start = -unit;
                }
                else
                {
                    // Even an exact negative multiple gets one extra step of margin. For example,
                    // -20 with unit 5 gives tmp -4 and start -25, unlike the positive branch.
                    start = (tmp - 1) * unit;
                }
            }

            // Counts the steps from start up past inputMax, plus one. For example, inputMin -25,
            // inputMax 30 and unit 5 give start -30 and ceil(60 / 5) + 1 = 13.
            double scrollCount = Math.Ceiling((inputMax - start) / unit) + 1;
            // Fewer steps than the 10-step window used below means the unit is too coarse for the
            // range. For example, unit 10 on the same range gives start -30 and ceil(60 / 10) + 1
            // = 7, so it is dropped.
            if(scrollCount < 10)
            {
                return;
            }
            // A count of int.MaxValue or more cannot be cast to int below without losing its
            // value. Such steps are too fine for the range and are dropped here, not narrowed the
            // way getDivision narrows them.
            if (scrollCount >= int.MaxValue)
            {
                return;
            }
            // The stored end is a whole number of steps past start, so it can exceed inputMax. In
            // the -25..30 case with unit 5, max = -30 + 5 × 13 = 35.
            double max = start + unit * scrollCount;
            // The window is fixed at 10 steps, and ScrollMaxCount is the count just checked, so
            // (max - start) / unit equals that count.
            divList.Add(getFullDivision(10, unit, divUnitString, (int)scrollCount, start, max, scaleDelegate, valueDelegate));
        }

        /// <summary>
        /// Makes a linear entry with a 10-step window over min..max. ScrollMaxCount is the number
        /// of whole steps in the span plus one; for example, min 0, max 10 and unit 1 give 11.
        /// Unlike addZDivision it never rejects a step. It keeps min and max as given unless the
        /// count would overflow an int.
        /// </summary>
        private static Division getDivision(double unit, double min, double max, string unitString,
            ConvertValueToStringDelegate scaleDel, ConvertValueToStringDelegate valueDel)
        {
            Division ret = new Division();
            ret.WindowRangeCount = 10;
            ret.DivUnit = unit;
            ret.DivUnitString = unitString;
            // The ratio is tested as a double, so an oversized count is caught before it reaches
            // the int cast on the ScrollMaxCount line.
            if ((max - min) / unit >= int.MaxValue)
            {
                // 目盛り数が int に収まらない細かい目盛りでは、範囲を 0 の前後に狭める
                double limit = unit * (int.MaxValue / 4);
                // int.MaxValue / 4 is integer division (536870911), so the narrowed span holds at
                // most about int.MaxValue / 2 steps, and the count plus one fits an int. For 1 mHz
                // over 0..1e7 the limit is about 536870.9, so min stays 0 and max drops to that
                // value.
                min = Math.Max(min, -limit);
                max = Math.Min(max, limit);
            }
            // Truncation drops a partial last step. For example, min 0, max 10 and unit 3 would
            // give (int)3.33 + 1 = 4.
            ret.ScrollMaxCount = (int)((max - min) / ret.DivUnit) + 1;
            ret.ScrollMin = min;
            ret.ScrollMax = max;
            // The formatter pair passed in is stored as given, so each entry formats ticks and
            // readouts with the prefix chosen for its unit.
            ret.SetGetScaleStringDelegate(scaleDel);
            ret.SetGetValueStringDelegate(valueDel);
            return ret;
        }

        //=================================================================================


        private static Division get10CountLogDivision(double min, double max, int n, string unitString,
            ConvertValueToStringDelegate scaleDel, ConvertValueToStringDelegate valueDel)
        {
            // Builds a log entry whose step is the ratio 10^(1/n), so n steps make one decade; n =
            // 2 gives about 3.162. The step is cut to float precision before it is stored, and
            // ScrollMax is later derived from that stored value.
            Division ret = new Division();
            ret.WindowRangeCount = 10;
            ret.DivUnit = (float)Math.Pow(10, 1.0 / n);
            ret.DivUnitString = unitString;
            ret.FormatString = valueString;
            ret.SetGetScaleStringDelegate(scaleDel);
            ret.SetGetValueStringDelegate(valueDel);

            int windowMax = 0;
            while (true)
            {
                // Raises the ratio to growing powers and multiplies by min until the product first
                // exceeds max. For min 1, max 1000 and n 1 the products are 1, 10, 100, 1000 and
                // 10000, so windowMax is 4. The loop ends only if the product can grow past max,
                // which needs min > 0 and a finite max.
                double check = (Math.Pow(Math.Pow(10, 1.0 / n), windowMax) * min);
                if (max < check)
                {
                    break;
                }
                windowMax++;
            }
            // The scroll count is never smaller than the 10-step window, so the example above gets
            // 10, not 4.
            if (windowMax < ret.WindowRangeCount)
            {
                ret.ScrollMaxCount = ret.WindowRangeCount;
            }
            else
            {
                ret.ScrollMaxCount = windowMax;
            }

            ret.ScrollMin = min;
            // ScrollMax is min times the stored step raised to the scroll count, so it can lie
            // beyond max. For min 1, n 1 and a count of 10 it is 1e10, stored through a float.
            ret.ScrollMax = (float)(ret.ScrollMin * Math.Pow(ret.DivUnit, ret.ScrollMaxCount));
            return ret;
        }

        static private Division getFullLogDivision(int windowRangeCount, double divUnit, string divUnitString,
            int scrollMaxCount, double scrollMin, double scrollMax,
            ConvertValueToStringDelegate scaleDel, ConvertValueToStringDelegate valueDel)
        {
            // Copies every argument into a new Division the same way getFullDivision does, and
            // also sets FormatString to valueString. In the log lists below divUnit is 10 and
            // scrollMaxCount is the number of decades between scrollMin and scrollMax; for
            // example, 1 to 1e7 gives 7.
            Division ret = new Division();
            ret.WindowRangeCount = windowRangeCount;
            ret.DivUnit = divUnit;
            ret.DivUnitString = divUnitString;
            ret.ScrollMaxCount = scrollMaxCount;
            ret.ScrollMin = scrollMin;
            ret.ScrollMax = scrollMax;
            ret.FormatString = valueString;
            ret.SetGetScaleStringDelegate(scaleDel);
            ret.SetGetValueStringDelegate(valueDel);
            return ret;
        }

        /// <summary>
        /// Fixed steps from 1 us to 1 s over 0..10 s through getDivision. The finest step gives
        /// about 10 / 1e-6 = 1e7 scroll steps, below int.MaxValue, so no entry is narrowed. The 1 s
        /// entry gets 11.
        /// </summary>
        internal static List<Division> CreateTimeLinearDivList()
        {
            List<Division> divList = new List<Division>();

            // The range starts at 0, so every entry here begins scrolling at time zero, unlike the
            // Z lists that extend below zero.
            double max = 10;
            double min = 0;

            divList.Add(getDivision(0.000001, min, max, "[ 1 usec/div ]",
                getMicroScaleString, getMicroValueString));
            divList.Add(getDivision(0.000002, min, max, "[ 2 usec/div ]",
                getMicroScaleString, getMicroValueString));
            divList.Add(getDivision(0.000005, min, max, "[ 5 usec/div ]",
                getMicroScaleString, getMicroValueString));
            divList.Add(getDivision(0.00001, min, max, "[ 10 usec/div ]",
                getMicroScaleString, getMicroValueString));
            divList.Add(getDivision(0.00002, min, max, "[ 20 usec/div ]",
                getMicroScaleString, getMicroValueString));
            divList.Add(getDivision(0.00005, min, max, "[ 50 usec/div ]",
                getMicroScaleString, getMicroValueString));
            divList.Add(getDivision(0.0001, min, max, "[ 100 usec/div ]",
                getMicroScaleString, getMicroValueString));
            divList.Add(getDivision(0.0002, min, max, "[ 200 usec/div ]",
                getMicroScaleString, getMicroValueString));
            divList.Add(getDivision(0.0005, min, max, "[ 500 usec/div ]",
                getMicroScaleString, getMicroValueString));

            divList.Add(getDivision(0.001, min, max, "[ 1 msec/div ]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.002, min, max, "[ 2 msec/div ]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.005, min, max, "[ 5 msec/div ]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.01, min, max, "[ 10 msec/div ]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.02, min, max, "[ 20 msec/div ]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.05, min, max, "[ 50 msec/div ]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.1, min, max, "[ 100 msec/div ]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.2, min, max, "[ 200 msec/div ]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.5, min, max, "[ 500 msec/div ]",
                getMiliScaleString, getMiliValueString));

            divList.Add(getDivision(1, min, max, "[ 1 sec/div ]",
                getNormalScaleString, getNormalValueString));

            return divList;
        }
        /// <summary>
        /// Rounds inputMax up to a power of ten and builds 28 steps from 100 ns to 100 s over
        /// 0..that power. It returns the leading run of steps whose 10-step window does not exceed
        /// that power.
        /// </summary>
        internal static List<Division> CreateTimeLinearDivList(double inputMax)
        {
            //inputMaxの桁数を探索して、最小のレンジを決める
            double min = 0;
            double max = 0;
            // max becomes the first of 1e-5 through 1e11 that is strictly above inputMax. For
            // inputMax 0.37 that is 1; at or above 1e11 the loop ends on 1e11 itself.
            for (int i = -5; i < 12; i++)
            {
                max = Math.Pow(10, i);
                if (inputMax < max)
                {
                    break;
                }
            }

            // Every candidate is built with getDivision before filtering, so each one runs its
            // overflow check against the rounded max.
            List<Division> allDivList = new List<Division>();

            // The 100 ns entry with max 1 gives about 1 / 1e-7 = 1e7 scroll steps, so no narrowing
            // happens for any max up to 1e11 ... up to 1e11 only while max / 1e-7 stays under
            // int.MaxValue, which holds up to about 214 s.
            allDivList.Add(getDivision(0.0000001, min, max, "[ 100 nsec/div ]",
                getNanoScaleString, getNanoValueString));
            allDivList.Add(getDivision(0.0000002, min, max, "[ 200 nsec/div ]",
                getNanoScaleString, getNanoValueString));
            allDivList.Add(getDivision(0.0000005, min, max, "[ 500 nsec/div ]",
                getNanoScaleString, getNanoValueString));
            allDivList.Add(getDivision(0.000001, min, max, "[ 1 usec/div ]",
                getMicroScaleString, getMicroValueString));
            allDivList.Add(getDivision(0.000002, min, max, "[ 2 usec/div ]",
                getMicroScaleString, getMicroValueString));
            allDivList.Add(getDivision(0.000005, min, max, "[ 5 usec/div ]",
                getMicroScaleString, getMicroValueString));
            allDivList.Add(getDivision(0.00001, min, max, "[ 10 usec/div ]",
                getMicroScaleString, getMicroValueString));
            allDivList.Add(getDivision(0.00002, min, max, "[ 20 usec/div ]",
                getMicroScaleString, getMicroValueString));
            allDivList.Add(getDivision(0.00005, min, max, "[ 50 usec/div ]",
                getMicroScaleString, getMicroValueString));
            allDivList.Add(getDivision(0.0001, min, max, "[ 100 usec/div ]",
                getMicroScaleString, getMicroValueString));
            allDivList.Add(getDivision(0.0002, min, max, "[ 200 usec/div ]",
                getMicroScaleString, getMicroValueString));
            allDivList.Add(getDivision(0.0005, min, max, "[ 500 usec/div ]",
                getMicroScaleString, getMicroValueString));

            allDivList.Add(getDivision(0.001, min, max, "[ 1 msec/div ]",
                getMiliScaleString, getMiliValueString));
            allDivList.Add(getDivision(0.002, min, max, "[ 2 msec/div ]",
                getMiliScaleString, getMiliValueString));
            allDivList.Add(getDivision(0.005, min, max, "[ 5 msec/div ]",
                getMiliScaleString, getMiliValueString));
            allDivList.Add(getDivision(0.01, min, max, "[ 10 msec/div ]",
                getMiliScaleString, getMiliValueString));
            allDivList.Add(getDivision(0.02, min, max, "[ 20 msec/div ]",
                getMiliScaleString, getMiliValueString));
            allDivList.Add(getDivision(0.05, min, max, "[ 50 msec/div ]",
                getMiliScaleString, getMiliValueString));
            allDivList.Add(getDivision(0.1, min, max, "[ 100 msec/div ]",
                getMiliScaleString, getMiliValueString));
            allDivList.Add(getDivision(0.2, min, max, "[ 200 msec/div ]",
                getMiliScaleString, getMiliValueString));
            allDivList.Add(getDivision(0.5, min, max, "[ 500 msec/div ]",
                getMiliScaleString, getMiliValueString));

            allDivList.Add(getDivision(1, min, max, "[ 1 sec/div ]",
                getNormalScaleString, getNormalValueString));
            allDivList.Add(getDivision(2, min, max, "[ 2 sec/div ]",
                getNormalScaleString, getNormalValueString));
            allDivList.Add(getDivision(5, min, max, "[ 5 sec/div ]",
                getNormalScaleString, getNormalValueString));
            allDivList.Add(getDivision(10, min, max, "[ 10 sec/div ]",
                getNormalScaleString, getNormalValueString));
            allDivList.Add(getDivision(20, min, max, "[ 20 sec/div ]",
                getNormalScaleString, getNormalValueString));
            allDivList.Add(getDivision(50, min, max, "[ 50 sec/div ]",
                getNormalScaleString, getNormalValueString));
            allDivList.Add(getDivision(100, min, max, "[ 100 sec/div ]",
                getNormalScaleString, getNormalValueString));

            //規定レンジのものだけ追加
            List<Division> divList = new List<Division>();
            // allDivList is ascending, so the first step that is too wide ends the scan and the
            // result is a prefix of the list. With max 1, 10 × 0.1 = 1 is kept and 10 × 0.2 = 2
            // stops the scan, leaving the 19 steps from 100 ns to 100 ms. The 100 ns step is
            // always kept because max is at least 1e-5.
            foreach (Division div in allDivList)
            {
                //時間の最大値に対して、画面の縦幅*１の値以上になったら終了
                if (max < (div.WindowRangeCount * div.DivUnit))
                {
                    break;
                }
                divList.Add(div);
            }

            return divList;
        }
        

        /// <summary>
        /// One entry over -1..1 with a 0.2 step. Its 10 steps fill the whole span, so
        /// ScrollMaxCount equals the window. Ticks use one decimal and readouts three.
        /// </summary>
        internal static List<Division> CreateNormalizeConstValueLinearDivList()
        {
            List<Division> divList = new List<Division>();

            double maxValue = 1;
            double minValue = -1;

            // These lambdas format the raw value without rescaling, since the normalized range
            // needs no unit prefix.
            ConvertValueToStringDelegate scaleDel = (value) =>
            {
                return value.ToString("0.0");
            };

            ConvertValueToStringDelegate valueDel = (value) =>
            {
                return value.ToString(valueString);
            };

            divList.Add(getFullDivision(10, 0.2, "[0.2 /div]", 10, minValue, maxValue, scaleDel, valueDel));

            return divList;
        }

        /// <summary>
        /// Eight steps from 0.001 to 0.2 over -1..1. Each ScrollMaxCount is given as a literal
        /// equal to the span of 2 divided by the step, from 2000 down to 10, so the steps always
        /// tile the range exactly.
        /// </summary>
        internal static List<Division> CreateNormalizeValueLinearDivList()
        {
            List<Division> divList = new List<Division>();

            double maxValue = 1;
            double minValue = -1;

            ConvertValueToStringDelegate scaleDel = (value) =>
            {
                // The finest three steps get three decimals on ticks and five on readouts. For
                // example, a 0.004 tick reads "0.004" and a 0.00123 readout reads "0.00123".
                return value.ToString(valueString);
            };

            ConvertValueToStringDelegate valueDel = (value) =>
            {
                return value.ToString("0.00000");
            };

            divList.Add(getFullDivision(10, 0.001, "[0.001 /div]", 2000, minValue, maxValue, scaleDel, valueDel));
            divList.Add(getFullDivision(10, 0.002, "[0.002 /div]", 1000, minValue, maxValue, scaleDel, valueDel));
            divList.Add(getFullDivision(10, 0.005, "[0.005 /div]", 400, minValue, maxValue, scaleDel, valueDel));
            
            // Rebinding the locals gives later entries new formatters. Entries already added keep
            // the delegates they received, because each call was handed the delegate object
            // itself, not the variable.
            scaleDel = (value) =>
            {
                return value.ToString("0.00");
            };
            valueDel = (value) =>
            {
                return value.ToString("0.0000");
            };
            // The middle group uses two and four decimals. For example, a 0.03 tick reads "0.03"
            // and a readout reads "0.0300".
            divList.Add(getFullDivision(10, 0.01, "[0.01 /div]", 200, minValue, maxValue, scaleDel, valueDel));
            divList.Add(getFullDivision(10, 0.02, "[0.02 /div]", 100, minValue, maxValue, scaleDel, valueDel));
            divList.Add(getFullDivision(10, 0.05, "[0.05 /div]", 40, minValue, maxValue, scaleDel, valueDel));

            scaleDel = (value) =>
            {
                return value.ToString("0.0");
            };
            valueDel = (value) =>
            {
                return value.ToString(valueString);
            };
            // The coarsest group uses one and three decimals. At 0.2 the 10-step window covers the
            // whole -1..1 span.
            divList.Add(getFullDivision(10, 0.1, "[0.1 /div]", 20, minValue, maxValue, scaleDel, valueDel));
            divList.Add(getFullDivision(10, 0.2, "[0.2 /div]", 10, minValue, maxValue, scaleDel, valueDel));


            return divList;
        }

        /// <summary>
        /// Produces the same single 0.2-step entry with the same formatters as
        /// CreateNormalizeConstValueLinearDivList.
        /// </summary>
        internal static List<Division> CreateNormalizeValueConstDivList()
        {
            List<Division> divList = new List<Division>();

            double maxValue = 1;
            double minValue = -1;

            ConvertValueToStringDelegate scaleDel = (value) =>
            {
                return value.ToString("0.0");
            };

            ConvertValueToStringDelegate valueDel = (value) =>
            {
                return value.ToString(valueString);
            };

            divList.Add(getFullDivision(10, 0.2, "[0.2 /div]", 10, minValue, maxValue, scaleDel, valueDel));

            return divList;
        }

        /// <summary>
        /// Takes inputMax first. It rounds each end outward to a power of ten, then offers steps
        /// from 1e-9 to 5e14 to addZDivision. Unlike the Z lists it returns an empty list instead
        /// of throwing when no step fits.
        /// </summary>
        internal static List<Division> CreateDoubleValueLinearDivList(double inputMax, double inputMin)
        {
            List<Division> divList = new List<Division>();
            double positiveMax = 0;
            // positiveMax is the first 10^i, with i from -12 to 11, strictly above inputMax, or
            // 1e11 if there is none. For example, inputMax 350 gives 1000.
            for (int i = -12; i < 12; i++)
            {
                positiveMax = Math.Pow(10, i);
                if (inputMax < positiveMax)
                {
                    break;
                }
            }
            double negativeMax = 0;
            // negativeMax is the first -10^i below inputMin, so its size is larger than -inputMin;
            // for example, inputMin -0.02 gives -0.1. A zero or positive inputMin stops at once on
            // -1e-12, so the range always reaches below zero.
            for (int i = -12; i < 12; i++)
            {
                negativeMax = -1 * Math.Pow(10, i);
                if (negativeMax < inputMin)
                {
                    break;
                }
            }

            // For 350 and -0.02 the range is -0.1..1000. Unit 100 has tmp 0 and start -100, and
            // needs ceil(1100 / 100) + 1 = 12 steps ending at 1100. Unit 200 gives 7 steps and is
            // dropped.
            addZDivision(divList, negativeMax, positiveMax, 0.000000001, "[1e-9 /div]", getNanoScaleString, getNanoValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000000002, "[2e-9 /div]", getNanoScaleString, getNanoValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000000005, "[5e-9 /div]", getNanoScaleString, getNanoValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000000010, "[10e-9 /div]", getNanoScaleString, getNanoValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000000020, "[20e-9 /div]", getNanoScaleString, getNanoValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000000050, "[50e-9 /div]", getNanoScaleString, getNanoValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000000100, "[100e-9 /div]", getNanoScaleString, getNanoValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000000200, "[200e-9 /div]", getNanoScaleString, getNanoValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000000500, "[500e-9 /div]", getNanoScaleString, getNanoValueString);

            addZDivision(divList, negativeMax, positiveMax, 0.000001, "[1e-6 /div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000002, "[2e-6 /div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000005, "[5e-6 /div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000010, "[10e-6 /div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000020, "[20e-6 /div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000050, "[50e-6 /div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000100, "[100e-6 /div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000200, "[200e-6 /div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000500, "[500e-6 /div]", getMicroScaleString, getMicroValueString);

            addZDivision(divList, negativeMax, positiveMax, 0.001, "[1e-3 /div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.002, "[2e-3 /div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.005, "[5e-3 /div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.010, "[10e-3 /div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.020, "[20e-3 /div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.050, "[50e-3 /div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.100, "[100e-3 /div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.200, "[200e-3 /div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.500, "[500e-3 /div]", getMiliScaleString, getMiliValueString);

            // Plain group with no rescaling. For the widest rounded range of about ±1e11, these
            // steps give ratios far above int.MaxValue and are dropped.
            addZDivision(divList, negativeMax, positiveMax, 1, "[1 /div]", getNormalScaleString, getNormalValueString);
            addZDivision(divList, negativeMax, positiveMax, 2, "[2 /div]", getNormalScaleString, getNormalValueString);
            addZDivision(divList, negativeMax, positiveMax, 5, "[5 /div]", getNormalScaleString, getNormalValueString);
            addZDivision(divList, negativeMax, positiveMax, 10, "[10 /div]", getNormalScaleString, getNormalValueString);
            addZDivision(divList, negativeMax, positiveMax, 20, "[20 /div]", getNormalScaleString, getNormalValueString);
            addZDivision(divList, negativeMax, positiveMax, 50, "[50 /div]", getNormalScaleString, getNormalValueString);
            addZDivision(divList, negativeMax, positiveMax, 100, "[100 /div]", getNormalScaleString, getNormalValueString);
            addZDivision(divList, negativeMax, positiveMax, 200, "[200 /div]", getNormalScaleString, getNormalValueString);
            addZDivision(divList, negativeMax, positiveMax, 500, "[500 /div]", getNormalScaleString, getNormalValueString);

            addZDivision(divList, negativeMax, positiveMax, 1000, "[1e+3 /div]", getKiroScaleString, getKiroValueString);
            addZDivision(divList, negativeMax, positiveMax, 2000, "[2e+3 /div]", getKiroScaleString, getKiroValueString);
            addZDivision(divList, negativeMax, positiveMax, 5000, "[5e+3 /div]", getKiroScaleString, getKiroValueString);
            addZDivision(divList, negativeMax, positiveMax, 10000, "[10e+3 /div]", getKiroScaleString, getKiroValueString);
            addZDivision(divList, negativeMax, positiveMax, 20000, "[20e+3 /div]", getKiroScaleString, getKiroValueString);
            addZDivision(divList, negativeMax, positiveMax, 50000, "[50e+3 /div]", getKiroScaleString, getKiroValueString);
            addZDivision(divList, negativeMax, positiveMax, 100000, "[100e+3 /div]", getKiroScaleString, getKiroValueString);
            addZDivision(divList, negativeMax, positiveMax, 200000, "[200e+3 /div]", getKiroScaleString, getKiroValueString);
            addZDivision(divList, negativeMax, positiveMax, 500000, "[500e+3 /div]", getKiroScaleString, getKiroValueString);

            addZDivision(divList, negativeMax, positiveMax, 1000000, "[1e+6 /div]", getMegaScaleString, getMegaValueString);
            addZDivision(divList, negativeMax, positiveMax, 2000000, "[2e+6 /div]", getMegaScaleString, getMegaValueString);
            addZDivision(divList, negativeMax, positiveMax, 5000000, "[5e+6 /div]", getMegaScaleString, getMegaValueString);
            addZDivision(divList, negativeMax, positiveMax, 10000000, "[10e+6 /div]", getMegaScaleString, getMegaValueString);
            addZDivision(divList, negativeMax, positiveMax, 20000000, "[20e+6 /div]", getMegaScaleString, getMegaValueString);
            addZDivision(divList, negativeMax, positiveMax, 50000000, "[50e+6 /div]", getMegaScaleString, getMegaValueString);
            addZDivision(divList, negativeMax, positiveMax, 100000000, "[100e+6 /div]", getMegaScaleString, getMegaValueString);
            addZDivision(divList, negativeMax, positiveMax, 200000000, "[200e+6 /div]", getMegaScaleString, getMegaValueString);
            addZDivision(divList, negativeMax, positiveMax, 500000000, "[500e+6 /div]", getMegaScaleString, getMegaValueString);

            // With the widest rounded range, -1e11..1e11, the 1e9 step gives tmp -100, start
            // -1.01e11 and ceil(2.01e11 / 1e9) + 1 = 202 steps.
            addZDivision(divList, negativeMax, positiveMax, 1000000000, "[1e+9 /div]", getGigaScaleString, getGigaValueString);
            addZDivision(divList, negativeMax, positiveMax, 2000000000, "[2e+9 /div]", getGigaScaleString, getGigaValueString);
            addZDivision(divList, negativeMax, positiveMax, 5000000000, "[5e+9 /div]", getGigaScaleString, getGigaValueString);
            addZDivision(divList, negativeMax, positiveMax, 10000000000, "[10e+9 /div]", getGigaScaleString, getGigaValueString);
            addZDivision(divList, negativeMax, positiveMax, 20000000000, "[20e+9 /div]", getGigaScaleString, getGigaValueString);
            addZDivision(divList, negativeMax, positiveMax, 50000000000, "[50e+9 /div]", getGigaScaleString, getGigaValueString);
            addZDivision(divList, negativeMax, positiveMax, 100000000000, "[100e+9 /div]", getGigaScaleString, getGigaValueString);
            addZDivision(divList, negativeMax, positiveMax, 200000000000, "[200e+9 /div]", getGigaScaleString, getGigaValueString);
            addZDivision(divList, negativeMax, positiveMax, 500000000000, "[500e+9 /div]", getGigaScaleString, getGigaValueString);

            addZDivision(divList, negativeMax, positiveMax, 1000000000000, "[1e+12 /div]", getTeraScaleString, getTeraValueString);
            addZDivision(divList, negativeMax, positiveMax, 2000000000000, "[2e+12 /div]", getTeraScaleString, getTeraValueString);
            addZDivision(divList, negativeMax, positiveMax, 5000000000000, "[5e+12 /div]", getTeraScaleString, getTeraValueString);
            addZDivision(divList, negativeMax, positiveMax, 10000000000000, "[10e+12 /div]", getTeraScaleString, getTeraValueString);
            addZDivision(divList, negativeMax, positiveMax, 20000000000000, "[20e+12 /div]", getTeraScaleString, getTeraValueString);
            addZDivision(divList, negativeMax, positiveMax, 50000000000000, "[50e+12 /div]", getTeraScaleString, getTeraValueString);
            addZDivision(divList, negativeMax, positiveMax, 100000000000000, "[100e+12 /div]", getTeraScaleString, getTeraValueString);
            addZDivision(divList, negativeMax, positiveMax, 200000000000000, "[200e+12 /div]", getTeraScaleString, getTeraValueString);
            addZDivision(divList, negativeMax, positiveMax, 500000000000000, "[500e+12 /div]", getTeraScaleString, getTeraValueString);



            return divList;
        }

        /// <summary>
        /// Seven log entries over the fixed range 1e-9..1e9 with a decade step and 18 decades. They
        /// differ only in WindowRangeCount (1, 2, 3, 4, 6, 8 and 10). Both formatters use "e3"; for
        /// example, 1234 gives "1.234e+003".
        /// </summary>
        internal static List<Division> CreateDoubleValueLogDivList(double inputMax, double inputMin)
        {
            ConvertValueToStringDelegate scaleDel = (value) =>
            {
                return value.ToString("e3");
            };

            ConvertValueToStringDelegate valueDel = (value) =>
            {
                return value.ToString("e3");
            };
            List<Division> divList = new List<Division>();
            // An empty DivUnitString is stored, so these entries carry no unit label.
            divList.Add(getFullLogDivision(1, 10.0, "", 18, 0.000000001, 1000000000, scaleDel, valueDel));
            divList.Add(getFullLogDivision(2, 10.0, "", 18, 0.000000001, 1000000000, scaleDel, valueDel));
            divList.Add(getFullLogDivision(3, 10.0, "", 18, 0.000000001, 1000000000, scaleDel, valueDel));
            divList.Add(getFullLogDivision(4, 10.0, "", 18, 0.000000001, 1000000000, scaleDel, valueDel));
            divList.Add(getFullLogDivision(6, 10.0, "", 18, 0.000000001, 1000000000, scaleDel, valueDel));
            divList.Add(getFullLogDivision(8, 10.0, "", 18, 0.000000001, 1000000000, scaleDel, valueDel));
            divList.Add(getFullLogDivision(10, 10.0, "", 18, 0.000000001, 1000000000, scaleDel, valueDel));
            return divList;
        }
        /// <summary>
        /// Same outward rounding as the double-value list, but with i from -9 to 8 and only nA, uA
        /// and mA steps up to 500 mA. It returns an empty list when no step fits.
        /// </summary>
        internal static List<Division> CreateCurrentLinearDivList(double inputMax, double inputMin)
        {
            List<Division> divList = new List<Division>();
            double positiveMax = 0;
            // For example, inputMax 0.3 gives positiveMax 1. An inputMax at or above 1e8 leaves
            // positiveMax at 1e8.
            for (int i = -9; i < 9; i++)
            {
                positiveMax = Math.Pow(10, i);
                if (inputMax < positiveMax)
                {
                    break;
                }
            }
            double negativeMax = 0;
            for (int i = -9; i < 9; i++)
            {
                negativeMax = -1 * Math.Pow(10, i);
                if (negativeMax < inputMin)
                {
                    break;
                }
            }
            
            // With positiveMax 1 and negativeMax -1, the 500 mA step gets tmp -2 and start -1.5
            // and needs ceil(2.5 / 0.5) + 1 = 6, so it is dropped, while finer steps remain.
            addZDivision(divList, negativeMax, positiveMax, 0.000000001, "[1 nA/div]", getNanoScaleString, getNanoValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000000002, "[2 nA/div]", getNanoScaleString, getNanoValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000000005, "[5 nA/div]", getNanoScaleString, getNanoValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000000010, "[10 nA/div]", getNanoScaleString, getNanoValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000000020, "[20 nA/div]", getNanoScaleString, getNanoValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000000050, "[50 nA/div]", getNanoScaleString, getNanoValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000000100, "[100 nA/div]", getNanoScaleString, getNanoValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000000200, "[200 nA/div]", getNanoScaleString, getNanoValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000000500, "[500 nA/div]", getNanoScaleString, getNanoValueString);

            addZDivision(divList, negativeMax, positiveMax, 0.000001, "[1 uA/div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000002, "[2 uA/div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000005, "[5 uA/div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000010, "[10 uA/div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000020, "[20 uA/div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000050, "[50 uA/div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000100, "[100 uA/div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000200, "[200 uA/div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000500, "[500 uA/div]", getMicroScaleString, getMicroValueString);

            addZDivision(divList, negativeMax, positiveMax, 0.001, "[1 mA/div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.002, "[2 mA/div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.005, "[5 mA/div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.010, "[10 mA/div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.020, "[20 mA/div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.050, "[50 mA/div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.100, "[100 mA/div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.200, "[200 mA/div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.500, "[500 mA/div]", getMiliScaleString, getMiliValueString);

            return divList;
        }
        
        /// <summary>
        /// Same outward rounding and loop bounds as the current list, with steps from 1 uV to 5 V.
        /// It returns an empty list when none fits.
        /// </summary>
        internal static List<Division> CreateVoltageLinearDivList(double inputMax, double inputMin)
        {
            List<Division> divList = new List<Division>();
            double positiveMax = 0;
            for (int i = -9; i < 9; i++)
            {
                positiveMax = Math.Pow(10, i);
                if (inputMax < positiveMax)
                {
                    break;
                }
            }
            double negativeMax = 0;
            for (int i = -9; i < 9; i++)
            {
                negativeMax = -1 * Math.Pow(10, i);
                if (negativeMax < inputMin)
                {
                    break;
                }
            }

            // For inputMax 3 and inputMin -3 the range is -10..10. The 1 V step starts at -11 and
            // counts 22, the 2 V step starts at -12 with 12, and the 5 V step starts at -15 with
            // only 6, so 5 V is dropped.
            addZDivision(divList, negativeMax, positiveMax, 0.000001, "[1 uV/div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000002, "[2 uV/div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000005, "[5 uV/div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000010, "[10 uV/div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000020, "[20 uV/div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000050, "[50 uV/div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000100, "[100 uV/div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000200, "[200 uV/div]", getMicroScaleString, getMicroValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.000500, "[500 uV/div]", getMicroScaleString, getMicroValueString);

            addZDivision(divList, negativeMax, positiveMax, 0.001, "[1 mV/div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.002, "[2 mV/div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.005, "[5 mV/div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.010, "[10 mV/div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.020, "[20 mV/div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.050, "[50 mV/div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.100, "[100 mV/div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.200, "[200 mV/div]", getMiliScaleString, getMiliValueString);
            addZDivision(divList, negativeMax, positiveMax, 0.500, "[500 mV/div]", getMiliScaleString, getMiliValueString);

            // The volt steps use the plain helpers, so a 2 V tick reads "2" and its readout
            // "2.000".
            addZDivision(divList, negativeMax, positiveMax, 1, "[1 V/div]", getNormalScaleString, getNormalValueString);
            addZDivision(divList, negativeMax, positiveMax, 2, "[2 V/div]", getNormalScaleString, getNormalValueString);
            addZDivision(divList, negativeMax, positiveMax, 5, "[5 V/div]", getNormalScaleString, getNormalValueString);
            return divList;
        }

        /// <summary>
        /// Fixed steps from 1 Hz to 2 kHz over 0..1e5 Hz through getDivision. The 1 Hz step gives
        /// 100001 scroll steps and 2 kHz gives 51, so no entry needs narrowing.
        /// </summary>
        internal static List<Division> CreateFrequencyLinearDivList()
        {
            List<Division> divList = new List<Division>();

            double max = 100000;
            double min = 0;

            divList.Add(getDivision(1, min, max, "[1 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(2, min, max, "[2 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(5, min, max, "[5 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(10, min, max, "[10 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(20, min, max, "[20 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(50, min, max, "[50 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(100, min, max, "[100 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(200, min, max, "[200 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(500, min, max, "[500 Hz / div]",
                getNormalScaleString, getNormalValueString));


            // The kilo helpers divide by 1000, so a 4000 Hz tick reads "4" under "[2 kHz / div]".
            divList.Add(getDivision(1000, min, max, "[1 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(2000, min, max, "[2 kHz / div]",
                getKiroScaleString, getKiroValueString));

            return divList;
        }

        /// <summary>
        /// Twenty-eight steps from 1 mHz to 1 MHz over 0..1e7 Hz. The two finest would overflow an
        /// int in getDivision and are narrowed: 1 mHz keeps only 0..about 536871 Hz and 2 mHz
        /// 0..about 1073742 Hz. From 5 mHz up (about 2e9 steps) the full range is kept.
        /// </summary>
        internal static List<Division> CreateFrequencyForAudioLinearDivList()
        {
            List<Division> divList = new List<Division>();

            double max = 10000000;
            double min = 0;

            divList.Add(getDivision(0.001, min, max, "[1 mHz / div]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.002, min, max, "[2 mHz / div]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.005, min, max, "[5 mHz / div]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.01, min, max, "[10 mHz / div]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.02, min, max, "[20 mHz / div]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.05, min, max, "[50 mHz / div]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.1, min, max, "[100 mHz / div]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.2, min, max, "[200 mHz / div]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.5, min, max, "[500 mHz / div]",
                getMiliScaleString, getMiliValueString));

            divList.Add(getDivision(1, min, max, "[1 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(2, min, max, "[2 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(5, min, max, "[5 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(10, min, max, "[10 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(20, min, max, "[20 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(50, min, max, "[50 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(100, min, max, "[100 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(200, min, max, "[200 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(500, min, max, "[500 Hz / div]",
                getNormalScaleString, getNormalValueString));

            divList.Add(getDivision(1000, min, max, "[1 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(2000, min, max, "[2 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(5000, min, max, "[5 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(10000, min, max, "[10 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(20000, min, max, "[20 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(50000, min, max, "[50 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(100000, min, max, "[100 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(200000, min, max, "[200 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(500000, min, max, "[500 kHz / div]",
                getKiroScaleString, getKiroValueString));
            // The label reads MegaHz, and the mega helpers divide ticks by 1e6. At this step 1e7 /
            // 1e6 = 10 gives ScrollMaxCount 11.
            divList.Add(getDivision(1000000, min, max, "[1 MegaHz / div]",
                getMegaScaleString, getMegaValueString));

            return divList;
        }

        /// <summary>
        /// Builds the same 28 entries, range and helpers as CreateFrequencyForAudioLinearDivList.
        /// </summary>
        internal static List<Division> old_CreateFrequencyLinearDivList()
        {
            List<Division> divList = new List<Division>();

            double max = 10000000;
            double min = 0;

            divList.Add(getDivision(0.001, min, max, "[1 mHz / div]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.002, min, max, "[2 mHz / div]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.005, min, max, "[5 mHz / div]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.01, min, max, "[10 mHz / div]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.02, min, max, "[20 mHz / div]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.05, min, max, "[50 mHz / div]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.1, min, max, "[100 mHz / div]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.2, min, max, "[200 mHz / div]",
                getMiliScaleString, getMiliValueString));
            divList.Add(getDivision(0.5, min, max, "[500 mHz / div]",
                getMiliScaleString, getMiliValueString));

            divList.Add(getDivision(1, min, max, "[1 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(2, min, max, "[2 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(5, min, max, "[5 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(10, min, max, "[10 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(20, min, max, "[20 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(50, min, max, "[50 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(100, min, max, "[100 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(200, min, max, "[200 Hz / div]",
                getNormalScaleString, getNormalValueString));
            divList.Add(getDivision(500, min, max, "[500 Hz / div]",
                getNormalScaleString, getNormalValueString));

            divList.Add(getDivision(1000, min, max, "[1 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(2000, min, max, "[2 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(5000, min, max, "[5 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(10000, min, max, "[10 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(20000, min, max, "[20 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(50000, min, max, "[50 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(100000, min, max, "[100 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(200000, min, max, "[200 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(500000, min, max, "[500 kHz / div]",
                getKiroScaleString, getKiroValueString));
            divList.Add(getDivision(1000000, min, max, "[1 MegaHz / div]",
                getMegaScaleString, getMegaValueString));

            return divList;
        }

        /// <summary>
        /// Four log entries over 10 Hz..100 kHz, which is 4 decades with a decade step, and
        /// WindowRangeCount from 1 to 4. The formatters choose a unit from the size of the value
        /// and append the unit text themselves, unlike the linear helpers.
        /// </summary>
        internal static List<Division> CreateFrequencyForAudioLogDivList()
        {
            ConvertValueToStringDelegate scaleDel = (value) =>
            {
                // i is declared outside the loop so its final value can be read after it.
                int i;
                // i ends as the smallest power from -9 to 11 with value < 10^i, or 12 if there is
                // none. For example, 250 gives i 3, 0.5 gives i 0, exactly 1000 gives i 4, and 0
                // gives i -9.
                for (i = -9; i < 12; i++)
                {
                    if (value < Math.Pow(10, i))
                    {
                        break;
                    }
                }
                // Branches on i. Up to -3 the value is shown in mHz with default formatting; up to
                // 0 in whole mHz; up to 3 in Hz; up to 6 in kHz; up to 9 in MHz; above that in
                // GHz. So 250 gives "250 Hz", 0.5 gives "500 mHz", 20000 gives "20 kHz" and 1e5
                // gives "100 kHz".
                if (-3 >= i)
                {
                    // Default ToString keeps every needed digit, so very small values come out
                    // unrounded, unlike the custom formats used in the other branches.
                    return (value / 0.001).ToString() + " mHz";
                }
                else if (0 >= i)
                {
                    // In a custom numeric format the letters m, H and z are copied literally, so
                    // "0 mHz" prints the rounded number followed by " mHz".
                    return (value / 0.001).ToString("0 mHz");
                }
                else if (3 >= i)
                {
                    return (value / 1).ToString("0 Hz");
                }
                else if (6 >= i)
                {
                    return (value / 1000).ToString("0 kHz");
                }
                else if (9 >= i)
                {
                    return (value / 1000000).ToString("0 MHz");
                }
                else
                {
                    return (value / 1000000000).ToString("0 GHz");
                }
            };

            ConvertValueToStringDelegate valueDel = (value) =>
            {
                int i;
                for (i = -9; i < 12; i++)
                {
                    if (value < Math.Pow(10, i))
                    {
                        break;
                    }
                }
                // Same thresholds as the scale lambda but with one decimal kept. For example, 250
                // gives "250.0 Hz" and 20000 gives "20.0 kHz".
                if (-3 >= i)
                {
                    return (value / 0.001).ToString() + " mHz";
                }
                else if (0 >= i)
                {
                    return (value / 0.001).ToString("0.0 mHz");
                }
                else if (3 >= i)
                {
                    return (value / 1).ToString("0.0 Hz");
                }
                else if (6 >= i)
                {
                    return (value / 1000).ToString("0.0 kHz");
                }
                else if (9 >= i)
                {
                    return (value / 1000000).ToString("0.0 MHz");
                }
                else
                {
                    return (value / 1000000000).ToString("0.0 GHz");
                }
            };

            List<Division> divList = new List<Division>();

            // min 10 and max 1e5 are four decades, which matches the scrollMaxCount of 4 passed
            // below.
            double min = 10;
            double max = 100000;
            // The entries differ only in WindowRangeCount, from 1 to 4 of the 4 decades.
            divList.Add(getFullLogDivision(1, 10, "", 4, min, max, scaleDel, valueDel));
            divList.Add(getFullLogDivision(2, 10, "", 4, min, max, scaleDel, valueDel));
            divList.Add(getFullLogDivision(3, 10, "", 4, min, max, scaleDel, valueDel));
            divList.Add(getFullLogDivision(4, 10, "", 4, min, max, scaleDel, valueDel));

            return divList;
        }

        /// <summary>
        /// Uses the same formatter lambdas as the audio log list, with five entries over 1 Hz..10
        /// MHz (7 decades) and WindowRangeCount from 1 to 5.
        /// </summary>
        internal static List<Division> CreateFrequencyLogDivList()
        {
            ConvertValueToStringDelegate scaleDel = (value) =>
            {
                int i;
                for (i = -9; i < 12; i++)
                {
                    if (value < Math.Pow(10, i))
                    {
                        break;
                    }
                }
                if (-3 >= i)
                {
                    return (value / 0.001).ToString() + " mHz";
                }
                else if (0 >= i)
                {
                    return (value / 0.001).ToString("0 mHz");
                }
                else if (3 >= i)
                {
                    return (value / 1).ToString("0 Hz");
                }
                else if (6 >= i)
                {
                    return (value / 1000).ToString("0 kHz");
                }
                else if (9 >= i)
                {
                    return (value / 1000000).ToString("0 MHz");
                }
                else
                {
                    return (value / 1000000000).ToString("0 GHz");
                }
            };

            ConvertValueToStringDelegate valueDel = (value) =>
            {
                int i;
                for (i = -9; i < 12; i++)
                {
                    if (value < Math.Pow(10, i))
                    {
                        break;
                    }
                }
                if (-3 >= i)
                {
                    return (value / 0.001).ToString() + " mHz";
                }
                else if (0 >= i)
                {
                    return (value / 0.001).ToString("0.0 mHz");
                }
                else if (3 >= i)
                {
                    return (value / 1).ToString("0.0 Hz");
                }
                else if (6 >= i)
                {
                    return (value / 1000).ToString("0.0 kHz");
                }
                else if (9 >= i)
                {
                    return (value / 1000000).ToString("0.0 MHz");
                }
                else
                {
                    return (value / 1000000000).ToString("0.0 GHz");
                }
            };

            List<Division> divList = new List<Division>();

            // 1 to 1e7 is seven decades, so scrollMaxCount is 7. At the bottom, 1 Hz falls in the
            // i = 1 branch and reads "1 Hz".
            double min = 1;
            double max = 10000000;
            divList.Add(getFullLogDivision(1, 10, "", 7, min, max, scaleDel, valueDel));
            divList.Add(getFullLogDivision(2, 10, "", 7, min, max, scaleDel, valueDel));
            divList.Add(getFullLogDivision(3, 10, "", 7, min, max, scaleDel, valueDel));
            divList.Add(getFullLogDivision(4, 10, "", 7, min, max, scaleDel, valueDel));
            divList.Add(getFullLogDivision(5, 10, "", 7, min, max, scaleDel, valueDel));
            return divList;
        }

        /// <summary>
        /// Ten entries over 1 mHz..10 MHz, which is 10 decades, with WindowRangeCount from 1 to 10
        /// and the same formatters as the other log frequency lists.
        /// </summary>
        internal static List<Division> old_CreateFrequencyLogDivList()
        {
            ConvertValueToStringDelegate scaleDel = (value) =>
            {
                int i;
                for (i = -9; i < 12; i++)
                {
                    if (value < Math.Pow(10, i))
                    {
                        break;
                    }
                }
                if (-3 >= i)
                {
                    return (value / 0.001).ToString() + " mHz";
                }
                else if (0 >= i)
                {
                    return (value / 0.001).ToString("0 mHz");
                }
                else if (3 >= i)
                {
                    return (value / 1).ToString("0 Hz");
                }
                else if (6 >= i)
                {
                    return (value / 1000).ToString("0 kHz");
                }
                else if (9 >= i)
                {
                    return (value / 1000000).ToString("0 MHz");
                }
                else
                {
                    return (value / 1000000000).ToString("0 GHz");
                }
            };

            ConvertValueToStringDelegate valueDel = (value) =>
            {
                int i;
                for (i = -9; i < 12; i++)
                {
                    if (value < Math.Pow(10, i))
                    {
                        break;
                    }
                }
                if (-3 >= i)
                {
                    return (value / 0.001).ToString() + " mHz";
                }
                else if (0 >= i)
                {
                    return (value / 0.001).ToString("0.0 mHz");
                }
                else if (3 >= i)
                {
                    return (value / 1).ToString("0.0 Hz");
                }
                else if (6 >= i)
                {
                    return (value / 1000).ToString("0.0 kHz");
                }
                else if (9 >= i)
                {
                    return (value / 1000000).ToString("0.0 MHz");
                }
                else
                {
                    return (value / 1000000000).ToString("0.0 GHz");
                }
            };

            List<Division> divList = new List<Division>();

            // With 0.001 as scrollMin, ticks near the bottom fall in the i ≤ 0 branch and read in
            // whole mHz. For example, 0.01 gives i -1 and "10 mHz".
            divList.Add(getFullLogDivision(1, 10, "", 10, 0.001, 10000000, scaleDel, valueDel));
            divList.Add(getFullLogDivision(2, 10, "", 10, 0.001, 10000000, scaleDel, valueDel));
            divList.Add(getFullLogDivision(3, 10, "", 10, 0.001, 10000000, scaleDel, valueDel));
            divList.Add(getFullLogDivision(4, 10, "", 10, 0.001, 10000000, scaleDel, valueDel));
            divList.Add(getFullLogDivision(5, 10, "", 10, 0.001, 10000000, scaleDel, valueDel));
            divList.Add(getFullLogDivision(6, 10, "", 10, 0.001, 10000000, scaleDel, valueDel));
            divList.Add(getFullLogDivision(7, 10, "", 10, 0.001, 10000000, scaleDel, valueDel));
            divList.Add(getFullLogDivision(8, 10, "", 10, 0.001, 10000000, scaleDel, valueDel));
            divList.Add(getFullLogDivision(9, 10, "", 10, 0.001, 10000000, scaleDel, valueDel));
            divList.Add(getFullLogDivision(10, 10, "", 10, 0.001, 10000000, scaleDel, valueDel));
            return divList;
        }

        /// <summary>
        /// Eleven entries over 0..1 with a 10-step window. ScrollMaxCount is 1 divided by the step,
        /// from 1e9 at 1e-9 down to 10 at 0.1, so the steps always tile 0..1 exactly. Both
        /// formatters use exponent notation; for example, 2e-8 gives "2.0e-008".
        /// </summary>
        internal static List<Division> CreatePowerLinearDivList()
        {
            List<Division> divList = new List<Division>();


            // The finest step gives 1e9 scroll steps, which is below int.MaxValue, so it fits the
            // int parameter.
            divList.Add(getFullDivision(10, 0.000000001, "[1e-9 / div]",
                1000000000, 0, 1, getExpornentScaleString, getExpornentValueString));
            divList.Add(getFullDivision(10, 0.000000010, "[1e-8 / div]",
                100000000, 0, 1, getExpornentScaleString, getExpornentValueString));
            divList.Add(getFullDivision(10, 0.000000020, "[2e-8 / div]",
                50000000, 0, 1, getExpornentScaleString, getExpornentValueString));
            divList.Add(getFullDivision(10, 0.000000050, "[5e-8 / div]",
                20000000, 0, 1, getExpornentScaleString, getExpornentValueString));
            divList.Add(getFullDivision(10, 0.000000100, "[1e-7 / div]",
                10000000, 0, 1, getExpornentScaleString, getExpornentValueString));
            divList.Add(getFullDivision(10, 0.000001000, "[1e-6 / div]",
                1000000, 0, 1, getExpornentScaleString, getExpornentValueString));
            divList.Add(getFullDivision(10, 0.000010000, "[1e-5 / div]",
                100000, 0, 1, getExpornentScaleString, getExpornentValueString));
            divList.Add(getFullDivision(10, 0.000100000, "[1e-4 / div]",
                10000, 0, 1, getExpornentScaleString, getExpornentValueString));
            divList.Add(getFullDivision(10, 0.001000000, "[1e-3 / div]",
                1000, 0, 1, getExpornentScaleString, getExpornentValueString));
            divList.Add(getFullDivision(10, 0.010000000, "[1e-2 / div]",
                100, 0, 1, getExpornentScaleString, getExpornentValueString));
            // At 0.1 the count and the window are both 10, so the window equals the whole 0..1
            // range.
            divList.Add(getFullDivision(10, 0.100000000, "[1e-1 / div]",
                10, 0, 1, getExpornentScaleString, getExpornentValueString));
            
            return divList;
        }

        /// <summary>
        /// Five steps over -240..20 dB. ScrollMaxCount is the 260 dB span divided by the step (260,
        /// 130, 52, 26 and 13). With the 10-step window, the 20 dB entry covers 200 of the 260 dB
        /// at a time.
        /// </summary>
        internal static List<Division> CreateDecibelPowerForAudioLinearDivList()
        {
            List<Division> divList = new List<Division>();
            double minValue = -240;
            double maxValue = 20;

            divList.Add(getFullDivision(10, 1, "[1 dB / div]",
                260, minValue, maxValue, 
                getNormalScaleString, getNormalValueString));
            divList.Add(getFullDivision(10, 2, "[2 dB / div]",
                130, minValue, maxValue, 
                getNormalScaleString, getNormalValueString));
            divList.Add(getFullDivision(10, 5, "[5 dB / div]",
                52, minValue, maxValue, 
                getNormalScaleString, getNormalValueString));
            divList.Add(getFullDivision(10, 10, "[10 dB / div]",
                26, minValue, maxValue, 
                getNormalScaleString, getNormalValueString));
            divList.Add(getFullDivision(10, 20, "[20 dB / div]",
                13, minValue, maxValue, 
                getNormalScaleString, getNormalValueString));

            return divList;
        }

        /// <summary>
        /// Span of 180 dB over -160..20, with counts of 180 divided by the step. The 10 and 20 dB
        /// entries use a 9-step window, so at 20 dB the 9 steps cover the full 180 dB and the count
        /// equals the window.
        /// </summary>
        internal static List<Division> old_CreateDecibelPowerForAudioLinearDivList()
        {
            List<Division> divList = new List<Division>();
            double minValue = -160;
            double maxValue = 20;

            divList.Add(getFullDivision(10, 1, "[1 dB / div]",
                180, minValue, maxValue, 
                getNormalScaleString, getNormalValueString));
            divList.Add(getFullDivision(10, 2, "[2 dB / div]",
                90, minValue, maxValue, 
                getNormalScaleString, getNormalValueString));
            divList.Add(getFullDivision(10, 5, "[5 dB / div]",
                36, minValue, maxValue, 
                getNormalScaleString, getNormalValueString));
            divList.Add(getFullDivision(9, 10, "[10 dB / div]",
                18, minValue, maxValue, 
                getNormalScaleString, getNormalValueString));
            divList.Add(getFullDivision(9, 20, "[20 dB / div]",
                9, minValue, maxValue, 
                getNormalScaleString, getNormalValueString));

            return divList;
        }

        /// <summary>
        /// Span of 280 dB over -240..40. Each count is scroleMaxNum divided by the step in integer
        /// arithmetic (280, 140, 56, 28 and 14), which is exact here because every step divides
        /// 280. The two coarsest entries use a 12-step window, so 12 × 20 = 240 dB of the 280.
        /// </summary>
        internal static List<Division> CreateDecibelPowerLinearDivList()
        {
            List<Division> divList = new List<Division>();
            double minValue = -240;
            double maxValue = 40;
            int scroleMaxNum = 280;

            divList.Add(getFullDivision(10, 1, "[1 dB / div]",
                scroleMaxNum, minValue, maxValue, 
                getNormalScaleString, getNormalValueString));
            // Integer division by 2 gives 140. A step that does not divide 280 would drop the
            // remainder and leave the count short of the span.
            divList.Add(getFullDivision(10, 2, "[2 dB / div]",
                scroleMaxNum / 2, minValue, maxValue, 
                getNormalScaleString, getNormalValueString));
            divList.Add(getFullDivision(10, 5, "[5 dB / div]",
                scroleMaxNum / 5, minValue, maxValue, 
                getNormalScaleString, getNormalValueString));
            divList.Add(getFullDivision(12, 10, "[10 dB / div]",
                scroleMaxNum / 10, minValue, maxValue, 
                getNormalScaleString, getNormalValueString));
            divList.Add(getFullDivision(12, 20, "[20 dB / div]",
                scroleMaxNum / 20, minValue, maxValue, 
                getNormalScaleString, getNormalValueString));


            return divList;
        }

        /// <summary>
        /// Copies its arguments into a new Division without checking them, so nothing here keeps
        /// the count and range consistent. Every caller in this class passes a count equal to
        /// (scrollMax - scrollMin) / divUnit: the fixed lists by literal values, and addZDivision
        /// by computing its end from the count.
        /// </summary>
        private static Division getFullDivision(int windowRangeCount, double divUnit,
            string divUnitString, int scrollMaxCount, double scrollMin, double scrollMax,
            ConvertValueToStringDelegate scaleDel, ConvertValueToStringDelegate valueDel)
        {
            Division ret = new Division();
            ret.WindowRangeCount = windowRangeCount;
            ret.DivUnit = divUnit;
            ret.DivUnitString = divUnitString;
            ret.ScrollMaxCount = scrollMaxCount;
            ret.ScrollMin = scrollMin;
            ret.ScrollMax = scrollMax;
            ret.SetGetScaleStringDelegate(scaleDel);
            ret.SetGetValueStringDelegate(valueDel);
            return ret;
        }

        //==========================================================================================

        internal static List<Division> CreatePhaseLinearDivList()
        {
            // Six steps over -180..180 degrees with a 12-step window. The counts are 360 divided
            // by the step, and at 30 degrees the 12 steps span the whole 360.
            List<Division> divList = new List<Division>();
            double min = -180;
            double max = 180;

            // A 1 degree step gives 360 scroll steps and a window of 12 degrees.
            divList.Add(getFullDivision(12, 1, "[1 °/div]",
                360, min, max, 
                getNormalScaleString, getNormalValueString));
            divList.Add(getFullDivision(12, 2, "[2 °/div]",
                180, min, max, 
                getNormalScaleString, getNormalValueString));
            divList.Add(getFullDivision(12, 5, "[5 °/div]",
                72, min, max, 
                getNormalScaleString, getNormalValueString));
            divList.Add(getFullDivision(12, 10, "[10 °/div]",
                36, min, max, 
                getNormalScaleString, getNormalValueString));
            divList.Add(getFullDivision(12, 20, "[20 °/div]",
                18, min, max, 
                getNormalScaleString, getNormalValueString));
            divList.Add(getFullDivision(12, 30, "[30 °/div]",
                12, min, max, 
                getNormalScaleString, getNormalValueString));

            return divList;
        }

        /// <summary>
        /// Seven power-of-two steps over -32768..32768 with an 8-step window. The counts are 65536
        /// divided by the step, from 512 down to 8. Both formatters round to a whole number without
        /// rescaling.
        /// </summary>
        internal static List<Division> CreateShortValueLinearDivList()
        {
            List<Division> divList = new List<Division>();

            // 128 is the finest step: 65536 / 128 = 512 scroll steps, with a window of 8 × 128 =
            // 1024.
            divList.Add(getFullDivision(8, 128, "[128 (2^7) /div]", 512, -32768, 32768, 
                (value) =>
                {
                    return value.ToString("0");
                },
                (value) =>
                {
                    return value.ToString("0");
                }
            ));
            divList.Add(getFullDivision(8, 256, "[256 (2^8) /div]", 256, -32768, 32768,
                (value) =>
                {
                    return value.ToString("0");
                },
                (value) =>
                {
                    return value.ToString("0");
                }
            ));
            divList.Add(getFullDivision(8, 512, "[512 (2^9) /div]", 128, -32768, 32768,
                (value) =>
                {
                    return value.ToString("0");
                },
                (value) =>
                {
                    return value.ToString("0");
                }
            ));
            divList.Add(getFullDivision(8, 1024, "[1024 (2^10) /div]", 64, -32768, 32768,
                (value) =>
                {
                    return value.ToString("0");
                },
                (value) =>
                {
                    return value.ToString("0");
                }
            ));
            divList.Add(getFullDivision(8, 2048, "[2048 (2^11) /div]", 32, -32768, 32768,
                (value) =>
                {
                    return value.ToString("0");
                },
                (value) =>
                {
                    return value.ToString("0");
                }
            ));
            divList.Add(getFullDivision(8, 4096, "[4096 (2^12) /div]", 16, -32768, 32768,
                (value) =>
                {
                    return value.ToString("0");
                },
                (value) =>
                {
                    return value.ToString("0");
                }
            ));
            // 8192 × 8 = 65536, so this entry's window equals the whole span and its
            // ScrollMaxCount equals its WindowRangeCount.
            divList.Add(getFullDivision(8, 8192, "[8192 (2^13) /div]", 8, -32768, 32768,
                (value) =>
                {
                    return value.ToString("0");
                },
                (value) =>
                {
                    return value.ToString("0");
                }
            ));

            return divList;
        }

        /// <summary>
        /// Takes a float. It rounds inputMax up to a power of ten as
        /// CreateTimeLinearDivList(double) does and builds the same 28 steps. It returns at most
        /// one: the first step whose 10-step window reaches inputMax.
        /// </summary>
        internal static List<Division> CreateTimeConstDivList(float inputMax)
        {
            //inputMaxの桁数を探索して、最小のレンジを決める
            double min = 0;
            double max = 0;
            for (int i = -5; i < 12; i++)
            {
                // The float inputMax is widened to double for each comparison, so a value such as
                // 0.037f is compared as its nearest float, slightly off 0.037.
                max = Math.Pow(10, i);
                if (inputMax < max)
                {
                    break;
                }
            }

            List<Division> allDivList = new List<Division>();

            allDivList.Add(getDivision(0.0000001, min, max, "[ 100 nsec/div ]",
                getNanoScaleString, getNanoValueString));
            allDivList.Add(getDivision(0.0000002, min, max, "[ 200 nsec/div ]",
                getNanoScaleString, getNanoValueString));
            allDivList.Add(getDivision(0.0000005, min, max, "[ 500 nsec/div ]",
                getNanoScaleString, getNanoValueString));
            allDivList.Add(getDivision(0.000001, min, max, "[ 1 usec/div ]",
                getMicroScaleString, getMicroValueString));
            allDivList.Add(getDivision(0.000002, min, max, "[ 2 usec/div ]",
                getMicroScaleString, getMicroValueString));
            allDivList.Add(getDivision(0.000005, min, max, "[ 5 usec/div ]",
                getMicroScaleString, getMicroValueString));
            allDivList.Add(getDivision(0.00001, min, max, "[ 10 usec/div ]",
                getMicroScaleString, getMicroValueString));
            allDivList.Add(getDivision(0.00002, min, max, "[ 20 usec/div ]",
                getMicroScaleString, getMicroValueString));
            allDivList.Add(getDivision(0.00005, min, max, "[ 50 usec/div ]",
                getMicroScaleString, getMicroValueString));
            allDivList.Add(getDivision(0.0001, min, max, "[ 100 usec/div ]",
                getMicroScaleString, getMicroValueString));
            allDivList.Add(getDivision(0.0002, min, max, "[ 200 usec/div ]",
                getMicroScaleString, getMicroValueString));
            allDivList.Add(getDivision(0.0005, min, max, "[ 500 usec/div ]",
                getMicroScaleString, getMicroValueString));

            allDivList.Add(getDivision(0.001, min, max, "[ 1 msec/div ]",
                getMiliScaleString, getMiliValueString));
            allDivList.Add(getDivision(0.002, min, max, "[ 2 msec/div ]",
                getMiliScaleString, getMiliValueString));
            allDivList.Add(getDivision(0.005, min, max, "[ 5 msec/div ]",
                getMiliScaleString, getMiliValueString));
            allDivList.Add(getDivision(0.01, min, max, "[ 10 msec/div ]",
                getMiliScaleString, getMiliValueString));
            allDivList.Add(getDivision(0.02, min, max, "[ 20 msec/div ]",
                getMiliScaleString, getMiliValueString));
            allDivList.Add(getDivision(0.05, min, max, "[ 50 msec/div ]",
                getMiliScaleString, getMiliValueString));
            allDivList.Add(getDivision(0.1, min, max, "[ 100 msec/div ]",
                getMiliScaleString, getMiliValueString));
            allDivList.Add(getDivision(0.2, min, max, "[ 200 msec/div ]",
                getMiliScaleString, getMiliValueString));
            allDivList.Add(getDivision(0.5, min, max, "[ 500 msec/div ]",
                getMiliScaleString, getMiliValueString));

            allDivList.Add(getDivision(1, min, max, "[ 1 sec/div ]",
                getNormalScaleString, getNormalValueString));
            allDivList.Add(getDivision(2, min, max, "[ 2 sec/div ]",
                getNormalScaleString, getNormalValueString));
            allDivList.Add(getDivision(5, min, max, "[ 5 sec/div ]",
                getNormalScaleString, getNormalValueString));
            allDivList.Add(getDivision(10, min, max, "[ 10 sec/div ]",
                getNormalScaleString, getNormalValueString));
            allDivList.Add(getDivision(20, min, max, "[ 20 sec/div ]",
                getNormalScaleString, getNormalValueString));
            allDivList.Add(getDivision(50, min, max, "[ 50 sec/div ]",
                getNormalScaleString, getNormalValueString));
            allDivList.Add(getDivision(100, min, max, "[ 100 sec/div ]",
                getNormalScaleString, getNormalValueString));

            //規定レンジのものだけ追加
            List<Division> divList = new List<Division>();
            // For inputMax 0.037, the 1 and 2 ms steps (windows 0.01 and 0.02) are skipped and
            // only 5 ms (window 0.05) is kept. That entry spans 0..0.1 and gets ScrollMaxCount 21.
            // Above 1000 s (10 × 100) no step qualifies and the list is empty.
            foreach (Division div in allDivList)
            {
                //時間の最大値に対して、画面の縦幅*１の値以上になったら終了
                if (inputMax <= (div.WindowRangeCount * div.DivUnit))
                {
                    divList.Add(div);
                    // Stopping after the first match gives the finest step whose window covers
                    // inputMax; coarser steps are never added.
                    break;
                }
                
            }


            return divList;
        }

    }
}
