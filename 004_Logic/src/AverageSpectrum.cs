/*
 * Averages repeated FFT measurements into one Spectrum with a calibrated power_ per bin.
 * AverageSpectrum2 keeps the complex frequency-domain waves and averages their real and imaginary
 * parts, so components whose phase changes between measurements shrink. AverageSpectrum1 turns
 * each wave into a Spectrum first and averages only the amplitudes. Both check each new entry
 * against the first one stored, update their VrmsPerRootHzCal on every addition, and throw from
 * GetAverage when nothing was added. Clear empties the list but keeps the calibrator's settings.
 */
using System.Collections.Generic;
using System.Linq;
using WelmeNia;
using Logic.Tsp;
using Model;
using static Model.WindowFunctions;

namespace Logic
{
    public class AverageSpectrum2
    {
        private TspParameter tspParam;
        List<ComplexWave> waveList = new List<ComplexWave>();

        VrmsPerRootHzCal calibrator = new VrmsPerRootHzCal();

        public AverageSpectrum2()
        {
            calibrator = new VrmsPerRootHzCal();
            calibrator.SetParam(ConstValues.WindowFunction);
        }

        public void Clear()
        {
            waveList.Clear();
        }

        public void AddWave(TspParameter param, ComplexWave wave)
        {
            if (0 < waveList.Count)
            {
                var standard = waveList.First();
                if (standard.Length != wave.Length) throw new System.ArgumentException("FFTポイント数が異なる");
            }

            // Each addition overwrites the calibrator's rate and point count, and tspParam too, so
            // the last wave added decides both.
            calibrator.SetParam(param.SamplingRate, param.FftPoint);

            tspParam = param;

            waveList.Add(wave);
        }

        public Spectrum GetAverage()
        {
            if (waveList.Count == 0) throw new System.ArgumentException("周波数スペクトルがありません");

            Complex[] calcResult = new Complex[waveList[0].GetWaveOnFreuency().Length];

            for (int i = 0; i < calcResult.Length; i++)
            {
                calcResult[i] = new Complex();
            }

            // Sums bin by bin across the waves. For example, bins of 1+2i and 3+0i average to
            // 2+1i.
            for (int j = 0; j < waveList.Count; j++)
            {
                var complesWave = waveList[j].GetWaveOnFreuency();
                for (int i = 0; i < waveList[j].Length; i++)
                {
                    calcResult[i].R += complesWave[i].R;
                    calcResult[i].I += complesWave[i].I;
                }
            }

            for (int i = 0; i < calcResult.Length; i++)
            {
                calcResult[i].R /= waveList.Count;
                calcResult[i].I /= waveList.Count;
            }

            var cWave = new ComplexWave(calcResult.Length);
            cWave.SetWaveFrequency(calcResult);
            // The result carries the TspParameter of the last wave added.
            var spec = new Spectrum(cWave, tspParam);

            for (int i = 0; i < spec.Length; i++)
            {
                // Power is calibrated from the averaged amplitude, not averaged from each wave's
                // power.
                spec[i].power_ =
                     calibrator.Cal(spec[i].amplitude);
            }

            return spec;

        }
    }

    public class AverageSpectrum1
    {
        private List<Spectrum> specList = new List<Spectrum>();

        VrmsPerRootHzCal calibrator = new VrmsPerRootHzCal();

        public AverageSpectrum1()
        {
            calibrator = new VrmsPerRootHzCal();
            calibrator.SetParam(ConstValues.WindowFunction);
        }

        public void Clear()
        {
            specList.Clear();
        }

        public void AddSpec(TspParameter param, ComplexWave wave)
        {
            var spec = wave.GetSpectrum(param);
            this.add(spec);
        }

        private void add(Spectrum spec)
        {
            if (0 < specList.Count)
            {
                var standard = specList.First();
                if (standard.Length != spec.Length) throw new System.ArgumentException("FFTポイント数が異なる");
                // Only this class also rejects a sampling rate that differs from the first
                // spectrum's.
                if (standard.SamplingRate != spec.SamplingRate) throw new System.ArgumentException("サンプリング周波数が異なる");
            }

            // Passes twice the spectrum length as the FFT point count. For example, a 512-bin
            // spectrum gives 1024.
            calibrator.SetParam(spec.SamplingRate, 2 * spec.Length);

            specList.Add(spec);
        }

        public Spectrum GetAverage()
        {
            if (specList.Count == 0) throw new System.ArgumentException("周波数スペクトルがありません");

            // Starts from the first spectrum, which is why the loop below begins at index 1. Only
            // the amplitude is changed afterwards.
            Spectrum avereage = new Spectrum(specList.First());

            for (int j = 1; j < specList.Count; j++)
            {
                for (int i = 0; i < specList[j].Length; i++)
                {
                    avereage[i].amplitude += specList[j][i].amplitude;
                }
            }

            for (int i = 0; i < avereage.Length; i++)
            {
                // For example, amplitudes 1, 2 and 3 give 6 / 3 = 2.
                avereage[i].amplitude /= specList.Count;
            }

            for (int i = 0; i < avereage.Length; i++)
            {
                avereage[i].power_ =
                     calibrator.Cal(avereage[i].amplitude);
            }
            return avereage;
        }
    }
}
