using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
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
            double num = list.Last();
            for (int i = 1; i < tspOnF.Length; i++)
            {
                double num2 = FindNearestPhase(tspOnF[i].GetPhase(), num, ref state);
                list.Add(num2);
                num = num2;
            }
            return list;
        }

        public static double GetAtanPhase(double input)
        {
            double tan = System.Math.Tan(input);
            double num = System.Math.Atan(tan);
            return num;
        }

        internal static List<double> CreateBiasList()
        {
            List<double> list = new List<double>();
            for (int i = -100; i < 100; i++)
            {
                list.Add(3.1415926535897931 * (double)i);
            }
            return list;
        }

        private static double FindNearestPhase(double nowPhase, double beforePhase, ref PhaseSearchState state)
        {
            double num = 0.0;
            double num2 = double.MaxValue;
            double center = System.Math.Round((beforePhase - nowPhase) / 3.1415926535897931) * 3.1415926535897931;
            for (int i = 0; i < state.biasList.Count; i++)
            {
                double num3 = nowPhase + center + state.biasList[i];
                double num4 = System.Math.Abs(num3 - beforePhase);
                if (num4 < num2)
                {
                    num2 = num4;
                    num = num3;
                }
            }
            return num;
        }
        [StructLayout(LayoutKind.Auto)]
        private struct PhaseSearchState
        {
            public List<double> biasList;
        }
    }
}
