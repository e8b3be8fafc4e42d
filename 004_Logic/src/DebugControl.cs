/*
 * Reads raw 16-bit samples from channels A, B and C through App2504. By default it reads 2^19
 * (524288) samples from offset 0; GetMemoryDataSgBeginEnd takes a byte start and a length instead.
 */
using System;
using Model.Model2504;

namespace Logic
{
    public class DebugControl
    {
        public short[] GetMemoryDataSg()
        {
            return App2504.GetWaveChannelC(0, (int)Math.Pow(2, 19));
        }
        public short[] GetMemoryDataSgBeginEnd(byte begin, int length)
        {
            return App2504.GetWaveChannelC(begin, length);
        }
        public short[] GetMemoryDataA()
        {
            return App2504.GetWaveChannelA(0, (int)Math.Pow(2, 19));
        }
        public short[] GetMemoryDataB()
        {
            return App2504.GetWaveChannelB(0, (int)Math.Pow(2, 19));
        }
    }
}
