/*
 * Defines a fixed set of sampling rates as static instances, each of which registers itself in
 * shared lookup tables as it is constructed during type initialization. One table holds every rate
 * keyed by label, and two more hold only the rates flagged for device use, split into audio and
 * non-audio. The lookup methods search these tables by label, by a masked device code or by parsed
 * frequency text, and the list methods return copies of their values. Because registration happens
 * in the constructor, all tables are complete as soon as any static member is first touched.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Model.Model2504
{
    /// <summary>
    /// サンプリング周波数を表現したクラス
    /// </summary>
    public class SamplingRate
    {

        /// <summary>
        /// Gives the 48 kHz audio rate; Parse also falls back to it when a label is unknown.
        /// </summary>
        public static SamplingRate GetDefault()
        {
            return SamplingRate.Rate48kHz;
        }

        /// <summary>
        /// 8.192MHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate8_192MHz =  new SamplingRate("8.192MHz", true, false, 8.192 * 1000 * 1000,128);
        /// <summary>
        /// 4.096MHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate4_096MHz =  new SamplingRate("4.096MHz", true, false, 4.096 * 1000 * 1000, 129);
        /// <summary>
        /// 2.048MHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate2_048MHz =  new SamplingRate("2.048MHz", true, false, 2.048 * 1000 * 1000, 130);
        /// <summary>
        /// 1.024MHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate1_024MHz =  new SamplingRate("1.024MHz", true, false, 1.024 * 1000 * 1000, 131);
        /// <summary>
        /// 512kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate0_512MHz =  new SamplingRate("512kHz", true, false, 512 * 1000, 132);
        /// <summary>
        /// 256kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate256kHz =    new SamplingRate("256kHz", true, false, 256 * 1000, 133);
        /// <summary>
        /// 128kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate128kHz =    new SamplingRate("128kHz", true, false, 128 * 1000, 134);
        /// <summary>
        /// 64kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate64kHz =     new SamplingRate("64kHz", true, false, 64 * 1000, 135);
        /// <summary>
        /// 32kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate32kHz =     new SamplingRate("32kHz", true, false, 32 * 1000, 136);
        /// <summary>
        /// 16kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate  Rate16kHz =      new SamplingRate("16kHz", true, false, 16 * 1000, 137);
        /// <summary>
        /// 8.192kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate8_192kHz =  new SamplingRate("8.192kHz", true, false, 8.192 * 1000, 138);
        /// <summary>
        /// 4.096kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate4_096kHz =  new SamplingRate("4.096kHz", true, false, 4.096 * 1000, 139);
        /// <summary>
        /// 2.048kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate2_048kHz =  new SamplingRate("2.048kHz", true, false, 2.048 * 1000, 140);
        /// <summary>
        /// 1.024kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate1_024kHz =  new SamplingRate("1.024kHz", true, false, 1.024 * 1000, 141);
        /// <summary>
        /// 512Hzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate512Hz =     new SamplingRate("512Hz", true, false, 512, 142);
        /// <summary>
        /// 256Hzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate256Hz =     new SamplingRate("256Hz", true, false, 256, 143);
        /// <summary>
        /// 6.144MHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate6_144MHz =  new SamplingRate("6.144MHz", true, true, 6.144 * 1000 * 1000 ,0);
        /// <summary>
        /// 3.072MHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate3_072MHz =  new SamplingRate("3.072MHz", true, true, 3.072 * 1000 * 1000, 1);
        /// <summary>
        /// 1.536MHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate1_536MHz =  new SamplingRate("1.536MHz", true, true, 1.536 * 1000 * 1000, 2);
        /// <summary>
        /// 768kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate768kHz =  new SamplingRate("768kHz", true, true, 768 * 1000, 3);
        /// <summary>
        /// 384kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate384kHz =  new SamplingRate("384kHz", true, true, 384 * 1000, 4);
        /// <summary>
        /// 192kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate192kHz =  new SamplingRate("192kHz", true, true, 192 * 1000, 5);
        /// <summary>
        /// 96kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate96kHz =  new SamplingRate("96kHz", true, true, 96 * 1000, 6);
        /// <summary>
        /// 48kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate48kHz =  new SamplingRate("48kHz", true, true,48 * 1000, 7);
        /// <summary>
        /// 24kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate24kHz =  new SamplingRate("24kHz", true, true, 24 * 1000, 8);
        /// <summary>
        /// 12kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate12kHz =  new SamplingRate("12kHz", true, true, 12 * 1000, 9);
        /// <summary>
        /// 6kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate6kHz =  new SamplingRate("6kHz", true, true, 6000,10);
        /// <summary>
        /// 3kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate3kHz = new SamplingRate("3kHz", true, true, 3000, 11);
        /// <summary>
        /// 1.5kHzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate1_5kHz =  new SamplingRate("1.5kHz", true, true, 1.5 * 1000,12 );
        /// <summary>
        /// 750Hzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate750kHz =  new SamplingRate("750Hz", true, true, 750,13);
        /// <summary>
        /// 375Hzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate375Hz =  new SamplingRate("375Hz", true, true, 375 ,14);
        /// <summary>
        /// 187.5Hzの正確な表現
        /// </summary>
        public static readonly SamplingRate Rate187_5Hz = new SamplingRate("187.5Hz", true, true, 187.5,15);

        /// <summary>
        /// Debug rates are flagged as not for device use, so they sit only in the all table: Parse
        /// and ParseHz can return them, but they never appear in the audio or non-audio lists, and
        /// ParseFromCode skips them even though their code 0 equals that of the 6.144 MHz entry.
        /// </summary>
        public static readonly SamplingRate Debug1Hz = new SamplingRate("1Hz",false,false,1,0);

        public static readonly SamplingRate Debug1kHz = new SamplingRate("1kHz", false, false, 1000,0);
        public static readonly SamplingRate Debug65536Hz = new SamplingRate("65536Hz", false, false, 65536,0);



        /// <summary>
        /// Keyed by label and filled by the constructor; it has no initializer because static
        /// initializers run in declaration order, so one here would run after the rate fields above
        /// and replace the populated table with an empty one.
        /// </summary>
        private static Dictionary<string, SamplingRate> all ;
        /// <summary>
        /// Only device-use rates with the audio flag set, codes 0 to 15.
        /// </summary>
        private static Dictionary<string, SamplingRate> allOnlyAudio;
        /// <summary>
        /// Only device-use rates with the audio flag clear, codes 128 to 143.
        /// </summary>
        private static Dictionary<string, SamplingRate> allOnlyNotAudio;


        private string name;
        private string shortName;
        private double value;

        /// <summary>
        /// Returns the same label as ToString, which is also the key Parse looks up.
        /// </summary>
        public string ShortName { get { return name; } }
        public bool IsAudio { get; private set; }
        public ushort Code { get; private set; }
        /// <summary>
        /// Decides whether a rate enters the family tables and whether ParseFromCode can return it.
        /// </summary>
        public bool IsUse2504 { get; private set; }

        /// <summary>
        /// Frequency in hertz, compared exactly by ParseHz.
        /// </summary>
        public double Value { get { return value; } }
        /// <summary>
        /// Called only from the static field initializers above, in their declaration order; each
        /// call stores its values and then registers the new instance.
        /// </summary>
        private SamplingRate(string name,bool isUse2504, bool isAudio, double value,ushort code)
        {
            this.name = name;
            this.shortName = name;
            this.value = value;
            this.IsAudio = isAudio;
            this.Code = code;
            this.IsUse2504 = isUse2504;
            // The first rate constructed finds the tables still null and creates all three, so
            // every later instance adds into the same tables.
            if(all == null)
            {
                all = new Dictionary<string, SamplingRate>();
                allOnlyAudio = new Dictionary<string, SamplingRate>();
                allOnlyNotAudio = new Dictionary<string, SamplingRate>();
            }
            // Dictionary.Add throws on a repeated label, so two rates sharing a label would make
            // type initialization fail and leave the class unusable.
            all.Add(name, this);
            if(isUse2504)
            {
                if(isAudio)
                {
                    allOnlyAudio.Add(name, this);
                }
                else
                {
                    allOnlyNotAudio.Add(name, this);
                }
            }
            
        }

        override public string ToString()
        {
            return name;
        }

        /// <summary>
        /// Exact, case-sensitive match on the label, such as "96kHz"; any other text returns the 48
        /// kHz default rather than failing, while a null name throws from the dictionary lookup.
        /// </summary>
        public static SamplingRate Parse(string name)
        {
            if(all.ContainsKey(name))
            {
                return all[name];
            }
            else
            {
                return GetDefault();
            }
        }

        public static SamplingRate ParseFromCode(ushort code)
        {
            // 143 is binary 10001111, so the mask keeps bit 7 and the low four bits: 0x17 (23)
            // masks to 7 and gives 48 kHz, while 0x85 (133) is left as 133 and gives 256 kHz.
            int mask = 143;
            int maskedCode = mask & code;
            // Every masked value lies in 0 to 15 or 128 to 143, and each of those is the code of
            // exactly one device-use rate.
            foreach (SamplingRate s in all.Values)
            {
                // This check keeps the debug rates, whose code is 0, from being matched in place
                // of 6.144 MHz.
                if (s.IsUse2504)
                {
                    if (s.Code == maskedCode)
                    {
                        return s;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// ToList builds a new list on each call, so callers may change it without touching the
        /// tables; the debug rates are included.
        /// </summary>
        public static  List<SamplingRate> GetAllList()
        {
            return all.Values.ToList();
        }
        /// <summary>
        /// Audio device-use rates only, from 6.144 MHz down to 187.5 Hz; the debug rates are left
        /// out.
        /// </summary>
        public static List<SamplingRate> GetAllOnlyAudioList()
        {
            return allOnlyAudio.Values.ToList();
        }

        /// <summary>
        /// Non-audio device-use rates only, from 8.192 MHz down to 256 Hz.
        /// </summary>
        public static List<SamplingRate> GetAllOnlyNotAudioList()
        {
            return allOnlyNotAudio.Values.ToList();
        }

        public static SamplingRate ParseHz(string hz)
        {
            try
            {
                // double.Parse follows the current culture and throws on null or malformed text
                // such as "48 kHz"; "48000" parses and matches the 48 kHz rate, and "1000" matches
                // the debug 1 kHz rate.
                double hzD = double.Parse(hz);
                foreach (SamplingRate sr in all.Values)
                {
                    if (sr.value == hzD)
                    {
                        return sr;
                    }
                }
                // This exception is caught just below, so callers always receive the generic
                // parse-failure ArgumentException, with this one as its inner exception.
                throw new ArgumentException(hz + "に対応するサンプリング周波数がありません");
            }
            catch (Exception e)
            {
                throw new ArgumentException("サンプリング周波数のパースに失敗", e);
            }
        }
    }
}
