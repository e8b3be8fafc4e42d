/*
 * Keeps the peak and mean absolute amplitude of the last wave given to SetWave, and reports them
 * as percent (value × 100) and as dB (20·log10), treating 1.0 as full scale. ChA and ChB are
 * shared instances, one for each input channel.
 */
using System;
using Model;

namespace Logic
{
    public class LevelMeter
    {
        double peak = 0;
        double average = 0;

        public LevelMeter()
        {

        }

        public static LevelMeter ChA = new LevelMeter();
        public static LevelMeter ChB = new LevelMeter();



        public void SetWave(double[] measB)
        {
            
            int width = measB.Length;

            peak = 0;
            average = 0;
            for (int i = 0; i < width; i++)
            {
                int index = i;
                double volume = Math.Abs(measB[index]);
                if (peak < volume)
                {
                    peak = volume;
                }
                average += volume;
            }
            // An empty array leaves peak 0 and average NaN (0/0), and a peak of 0 gives -Infinity
            // dB. For example, {0.5, -1.0} gives peak 1.0 (100 %, 0 dB) and average 0.75.
            average /= width;
        }

        public double GetPeakPercent() {
            return 100 * peak;
        }

        public double GetPeakDb()
        {
            return 20 * Math.Log10(peak);
        }

        public string GetPeakLevel()
        {
            double p = 20 * Math.Log10(peak);
            return "Peak:" + (100 * peak).ToString("0.0") + "[%]    " + p.ToString("0.0") + "[dB]";
            
        }

        public string GetAverageLevel()
        {
            double a = 20 * Math.Log10(average);
            return "Ave:" + (100 * average).ToString("0.0") + "[%]    " + a.ToString("0.0") + "[dB]";
        }
    }
}
