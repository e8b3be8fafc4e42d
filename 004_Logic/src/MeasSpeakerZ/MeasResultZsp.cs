/*
 * Holds one impedance measurement's A, B, Z and calibrated Z waves and its creation time; each
 * instance takes the next serial number from a shared static counter, starting at 1.
 */
using System;

namespace Logic.MeasSpeakerZ
{
    public class MeasResultZsp
    {
        public int SerialNo { get; private set; }
        static int serialSeed;

        public DateTime MeasDateTime;


        public ComplexWave WaveZ;
        public ComplexWave WaveCalibratedZ;
        public ComplexWave WaveA;
        public ComplexWave WaveB;

        public MeasResultZsp()
        {
            serialSeed++;
            this.SerialNo = serialSeed;
            this.MeasDateTime = DateTime.Now;
        }


    }
}
