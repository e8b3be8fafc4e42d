/*
 * Debug helpers gated by the static IsEnable flag: a message box, and the RMS of a wave's real
 * parts, which is 0.0 while the flag is off.
 */
using Logic.WelmeNia;
using Model;
using System;
using System.Windows.Forms;

namespace Logic.WelmeNia
{
    public class MyDebug2
    {
        public static bool IsEnable;

        /// <summary>
        /// Clears IsEnable before testing it, so no box appears and later GetRms calls return 0.0.
        /// Argument expressions such as GetRms in calcTsp run before this clearing.
        /// </summary>
        public static void ShowMessageBox(string title, string message)
        {
            IsEnable = false;
            if (IsEnable)
            {
                MessageBox.Show(message, title);
            }
        }

        internal static double GetRms(Complex[] tspOnT)
        {
            if (IsEnable)
            {
                double[] wave = new double[tspOnT.Length];
                for (int i = 0; i < wave.Length; i++)
                {
                    wave[i] = tspOnT[i].R;
                }
                return GetRms(wave);
            }
            else
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Square root of the mean square; samples 1, −1, 1, −1 give 1. An empty array gives NaN
        /// from 0 / 0 when enabled.
        /// </summary>
        public static double GetRms(double[] wave)
        {
            if (IsEnable)
            {
                double sum = 0;
                for (int i = 0; i < wave.Length; i++)
                {
                    sum += Math.Pow(wave[i], 2);
                }
                return Math.Sqrt(sum / wave.Length);
            }
            else
            {
                return 0.0;
            }
        }
    }
}
