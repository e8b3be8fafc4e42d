/*
 * Holds one A/B-mode capture, whose windowed wave goes into _dmy_Wave, alongside WaveA and WaveB,
 * the creation time and a serial number from a shared static counter.
 */
using System;

namespace Logic.MeasAb
{
    public class MeasResultAb
    {
        public int SerialNo { get; private set; }
        static int serialSeed;

        public DateTime MeasDateTime;

        public ComplexWave _dmy_Wave;


        public ComplexWave WaveA;
        public ComplexWave WaveB;

        public MeasResultAb()
        {
            serialSeed++;
            this.SerialNo = serialSeed;
            this.MeasDateTime = DateTime.Now;
        }

        public ComplexWave GetPowerSpecSum()
        {
            return null;
        }
    }
}
