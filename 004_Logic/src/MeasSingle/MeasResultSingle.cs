/*
 * Holds one single-channel capture and its creation time; each instance takes the next serial
 * number from a shared static counter, starting at 1.
 */
using System;

namespace Logic.MeasSingle
{
    public class MeasResultSingle
    {
        public int SerialNo { get; private set; }
        static int serialSeed;

        public DateTime MeasDateTime;

        public ComplexWave Wave;


        public MeasResultSingle()
        {
            serialSeed++;
            this.SerialNo = serialSeed;
            this.MeasDateTime = DateTime.Now;
        }
    }
}
