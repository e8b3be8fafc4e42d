/*
 * Defines the fixed set of low-pass filter steps, each pairing a cutoff in Hz with a device code
 * held in bits 4 to 6. The instances add themselves by name to a shared dictionary as the static
 * fields initialize. That dictionary backs name lookup, listing, and decoding of a device status
 * word.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Model.Model2504
{
    public class LowPassFilter
    {
        private static Dictionary<string, LowPassFilter> all;
        internal static LowPassFilter ParseFromCode(UInt16 code)
        {
            // Only bits 4 to 6 select the filter: code 0x0235 masks to 0x30 and returns Lpf4, any
            // code with those bits clear gives Lpf32, and 0x70 matches no entry, so null is
            // returned.
            int MASK = 0x70;
            int maskedCode = MASK & code;
            foreach(var lpf in all.Values)
            {
                if (lpf.Code == maskedCode)
                {
                    return lpf;
                }
            }
            return null;
        }
        public static readonly LowPassFilter Lpf32 = new LowPassFilter("32", 32.0, 0x00);
        public static readonly LowPassFilter Lpf16 = new LowPassFilter("16", 16.0, 0x10);
        public static readonly LowPassFilter Lpf8 = new LowPassFilter("8", 8.0, 0x20);
        public static readonly LowPassFilter Lpf4 = new LowPassFilter("4", 4.0, 0x30);
        public static readonly LowPassFilter Lpf2 = new LowPassFilter("2", 2.0, 0x40);
        public static readonly LowPassFilter Lpf1 = new LowPassFilter("1", 1.0, 0x50);
        public static readonly LowPassFilter LpfNone1 = new LowPassFilter("None", 0.0, 0x60);

        public static LowPassFilter GetDefault()
        {
            return LpfNone1;
        }

        public Frequency ToFrequency()
        {
            return new Frequency(Value, FrequencyUnit.Hz);
        }

        private string name;
        private string shortName;

        public bool IsAudio { get; private set; }

        public string ShortName => name;

        public double Value { get; private set; }
        /// <summary>
        /// The initializer runs before the constructor body, which always overwrites it.
        /// </summary>
        public byte Code { get; private set; } = 0x00;

        private LowPassFilter(string name, double value, byte code)
        {
            this.name = name;
            shortName = name;
            Value = value;
            Code = code;
            // The dictionary is created on first use, as in LogBaseLine; a duplicate name makes
            // Add throw during type initialization.
            if (all == null)
            {
                all = new Dictionary<string, LowPassFilter>();
            }
            all.Add(name, this);
        }

        public override string ToString()
        {
            return name;
        }

        public static LowPassFilter Parse(string name)
        {

            if (all.ContainsKey(name))
            {
                return all[name];
            }
            else
            {
                // An unknown name returns LpfNone1 instead of throwing.
                return GetDefault();
            }
        }

        public static List<LowPassFilter> GetAllList()
        {
            return all.Values.ToList();
        }
    }
}
