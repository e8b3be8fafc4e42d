using System;
using Model.Model2504;

namespace Logic
{
    public class DebugControl
    {
        public short[] GetMemoryDataSg()
        {
            short[] data = App2504.GetWaveChannelC(0, (int)Math.Pow(2, 19));
            return data;
        }
        public short[] GetMemoryDataSgBeginEnd(byte begin, int length)
        {
            short[] data = App2504.GetWaveChannelC(begin, length);
            return data;
        }
        public short[] GetMemoryDataA()
        {
            short[] data = App2504.GetWaveChannelA(0, (int)Math.Pow(2, 19));
            return data;
        }
        public short[] GetMemoryDataB()
        {
            short[] data = App2504.GetWaveChannelB(0, (int)Math.Pow(2, 19));
            return data;
        }
    }
}
