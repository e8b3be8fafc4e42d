/*
 * Unwraps the phase of a spectrum into a continuous curve. Each bin's raw phase is shifted by a
 * multiple of π so it lands as close as possible to the previous unwrapped value. The first
 * element is taken as is, so the input needs at least one element.
 */
using System.Collections.Generic;
using System.Linq;
namespace Logic.WelmeNia
{
    public class PhaseUtil
    {
        public static List<double> CalcContinusPhase(Complex[] tspOnF)
        {
            PhaseSearchState state = new PhaseSearchState
            {
                biasList = CreateBiasList()
            };
            List<double> list = new List<double>();
            list.Add(tspOnF[0].GetPhase());
            double beforePhase = list.Last();
            for (int i = 1; i < tspOnF.Length; i++)
            {
                double phase = FindNearestPhase(tspOnF[i].GetPhase(), beforePhase, ref state);
                list.Add(phase);
                beforePhase = phase;
            }
            return list;
        }

        /// <summary>
        /// Folds an angle into (-π/2, π/2) through tan and atan. For example, 3π/4 becomes -π/4.
        /// </summary>
        public static double GetAtanPhase(double input)
        {
            double tan = System.Math.Tan(input);
            return System.Math.Atan(tan);
        }

        internal static List<double> CreateBiasList()
        {
            List<double> list = new List<double>();
            // Offsets from -100π to 99π, which are searched around the estimated center.
            for (int i = -100; i < 100; i++)
            {
                list.Add(System.Math.PI * i);
            }
            return list;
        }

        private static double FindNearestPhase(double nowPhase, double beforePhase, ref PhaseSearchState state)
        {
            double nearestPhase = 0.0;
            double minDistance = double.MaxValue;
            // center is the multiple of π nearest the jump. For example, a previous phase of 3.0
            // and a raw phase of -3.0 give center 2π, and the winning candidate is 3.283 at
            // distance 0.283.
            double center = System.Math.Round((beforePhase - nowPhase) / System.Math.PI) * System.Math.PI;
            for (int i = 0; i < state.biasList.Count; i++)
            {
                double candidate = nowPhase + center + state.biasList[i];
                double distance = System.Math.Abs(candidate - beforePhase);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    nearestPhase = candidate;
                }
            }
            return nearestPhase;
        }
        private struct PhaseSearchState
        {
            public List<double> biasList;
        }
    }
}
