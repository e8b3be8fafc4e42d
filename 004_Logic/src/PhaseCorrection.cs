/*
 * Unwraps the phase of a Spectrum in place. Walking the bins in order from a starting reference of
 * 0, each phase is shifted by a multiple of 2π so it lands closest to the previous bin's corrected
 * phase.
 */
using System;

namespace Logic
{
    public class PhaseCorrection
    {
        public static void Correct(Spectrum spec)
        {
            double beforePhase = 0;
            for (int i = 0; i < spec.Length; i++)
            {
                spec[i].phase = correct(spec[i].phase, beforePhase);
                beforePhase = spec[i].phase;
            }
        }

        static double correct(double nowPhase, double beforePhase)
        {
            double[] arr = new double[2 * 3 + 1];
            // center is the multiple of 2π nearest to the jump. Seven candidates, up to ±3 turns
            // around it, are tried and the nearest wins, with a tie keeping the lower index. For
            // example, previous 3.0 and current -3.0 give center 2π and a result of about 3.283.
            double center = Math.Round((beforePhase - nowPhase) / (2 * Math.PI)) * 2 * Math.PI;
            for (int i = -3; i <= 3; i++)
            {
                arr[i + 3] = nowPhase + center + i * 2 * Math.PI;
            }

            double minD = double.PositiveInfinity;
            int arrIndex = 0;
            for (int i = 0; i < arr.Length; i++)
            {
                if (Math.Abs(arr[i] - beforePhase) < minD)
                {
                    minD = Math.Abs(arr[i] - beforePhase);
                    arrIndex = i;
                }
            }

            return arr[arrIndex];
        }
    }
}
