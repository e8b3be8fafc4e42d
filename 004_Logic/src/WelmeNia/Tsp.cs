/*
 * Parameters and per-bin calculators for stretched-pulse spectra. EqTsp and PinkTsp each turn a
 * bin index n into the real and imaginary parts of one bin. The magnitude comes from a band filter
 * or a 1/√n slope, and the phase is stretchBand·n·log10(n). CalcStreachBand must run first to set
 * stretchBand from NewM and the FFT size. Tsp holds the sampling rate and the FFT size as a power
 * of two.
 */
using System;

namespace WelmeNia
{
    public class EqTsp
    {
        public static bool IsEnable;

        public int NewM { get; internal set; } = 512;

        private double stretchBand;
        private double unitFreq { get { return SamplingRate / FftPoints; } }
        private double getStandardFreqFilter(int n, double cof1, double cof2, double cof3, double cof4)
        {
            double output;

            double denominator = -10;
            // slope works out to 2, so 1/slope is 0.5 and the magnitudes below are 0.5/√n.
            var slope = -20 / denominator;

            double f = unitFreq * n;

            // Below cof1 the bin is 0. From cof1 to cof2 it holds a flat level equal to the
            // curve's value at cof2's bin. For example, at 44100 Hz and 4096 points, unitFreq ≈
            // 10.77 Hz, so 80 Hz is bin ≈ 7.43 and the level is 0.5/√7.43 ≈ 0.183.
            if (f < cof1) output = 0;
            else if (f < cof2)
            {
                double cof2Point = cof2 / unitFreq;
                output = 0.5 / Math.Pow(cof2Point, 1 / slope);
            }
            else if (f < cof3)
            {
                // The remembered value carries into the cof3..cof4 band. Those bins therefore
                // depend on lower bins having been computed first, and without that they get 0.
                output = 0.5 / Math.Pow(n, 1 / slope);
                _lastKeisu = output;
            }
            else if (unitFreq * n < cof4) output = _lastKeisu;
            else
            {
                output = 0;
            }
            return output;
        }
        private double _lastKeisu;
        public double SamplingRate;

        public int FftPoints;

        internal void CalcStreachBand()
        {
            // For example, NewM 512 and 4096 points give 4·512·π / (4096·log10 4096) ≈ 6434/14796
            // ≈ 0.435.
            stretchBand = 4 * NewM * Math.PI / (FftPoints * Math.Log10(FftPoints));
        }

        internal void Calc(int n, out double x, out double y)
        {
            // n of 0 is treated as 1 so that log10 gives 0 rather than negative infinity; bin 0
            // therefore takes bin 1's values.
            if (n == 0) n = 1;
            // The band edges are in hertz: 40, 80, 4000 and 8000.
            double keisu = getStandardFreqFilter(n, 40, 80, 4000, 8000);
            double phase = stretchBand * n * Math.Log10(n);
            x = keisu * Math.Cos(phase);
            y = keisu * Math.Sin(phase);
        }
        /// <summary>
        /// Piecewise phase: quadratic in n from 20 to 80 Hz and from 4000 to 20000 Hz, n·log10(n)
        /// in between, and 0 outside these bands.
        /// </summary>
        private double calcTestPhase(int n)
        {
            var freq = unitFreq * n;

            double pos = 0;

            double ret;
            if (freq < 20)
            {
                ret = 0;
            }
            else if (freq < 80)
            {
                pos = 4 * NewM * Math.PI / (FftPoints * FftPoints);
                ret = pos * n * n;
            }
            else if (freq < 4000)
            {
                pos = 4 * NewM * Math.PI / (FftPoints * Math.Log10(FftPoints));
                ret = pos * n * Math.Log10(n);
            }
            else if (freq < 20000)
            {
                pos = 4 * NewM * Math.PI / (FftPoints * FftPoints);
                ret = pos * n * n;
            }
            else
            {
                ret = 0;
            }
            return ret;
        }
    }

    public class PinkTsp
    {
        public static bool IsEnable;

        public int NewM { get; internal set; } = 512;

        private double stretchBand;
        public int FftPoint { get; internal set; }

        internal void CalcStreachBand()
        {
            stretchBand = 4 * NewM * Math.PI / (FftPoint * Math.Log10(FftPoint));
        }

        internal void Calc(int n, out double x, out double y)
        {
            if (n == 0) n = 1;
            // The squared magnitude is 0.25/n, so power falls in proportion to 1/n.
            double keisu = 0.5 / Math.Sqrt(n);

            double phase = stretchBand * n * Math.Log10(n);
            x = keisu * Math.Cos(phase);
            y = keisu * Math.Sin(phase);
        }
    }

    public class Tsp
    {
        /// <summary>
        /// The FFT size comes from the bit count: the default 12 gives 4096 points.
        /// </summary>
        public int FftPoints { get { return (int)Math.Pow(2, FftPointBits); } }

        public double SamplingRate { get; set; } = 44100;

        public int FftPointBits { get; set; } = 12;
    }
}
