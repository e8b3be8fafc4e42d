/*
 * Holds one frequency, amplitude and phase entry per bin. FftOld_.GetSpectrum produces the entries
 * from a wave's frequency data at the TSP parameter's sampling rate.
 */
using Logic.Tsp;
using Model.Model2504;

namespace Logic
{
    /// <summary>
    /// 周波数、振幅、位相（と校正後の値）の1点分
    /// </summary>
    public struct SpectrumEntity
    {
        public double frequency;
        public double amplitude;
        public double phase;
        public double power_;
    }

    /// <summary>
    /// 振幅スペクトル。長さは渡された波形のFFTポイント数の半分
    /// </summary>
    public class Spectrum
    {
        private SpectrumEntity[] entities;

        public SamplingRate SamplingRate { get; private set; }

        public int Length { get { return entities.Length; } }

        /// <summary>
        /// Returns by ref, so callers can change a field such as power_ in place.
        /// </summary>
        public ref SpectrumEntity this[int index] { get { return ref entities[index]; } }

        public Spectrum(ComplexWave wave, TspParameter param)
        {
            SamplingRate = param.SamplingRate;
            entities = FftOld_.GetSpectrum(param.SamplingRate, wave.GetWaveOnFreuency());
        }

        public Spectrum(Spectrum source)
        {
            SamplingRate = source.SamplingRate;
            // SpectrumEntity is a struct of doubles, so the cloned array is independent of the
            // source.
            entities = (SpectrumEntity[])source.entities.Clone();
        }
    }
}
