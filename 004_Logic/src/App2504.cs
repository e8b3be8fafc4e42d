/*
 * Static front end to the 2504 device that holds one shared Io2504Abstract in m2504 and turns
 * register and memory access into typed calls. Open picks the offline or hardware implementation
 * from ConstValues.IoDevice, opens and initializes it, and writes default settings. Every other
 * member except IsOpen and Dispose uses m2504, so Open must run first. Sampling rate and low-pass
 * filter share the RATE register, so the last written pair is cached and the other half is
 * rewritten on each change. TransferWave methods convert normalized samples with SgCal, pad them
 * to whole BEGIN_END_LENGTH blocks, set BEGIN and END, write channel C memory, and update the
 * CountParam margin fields.
 */
using Logic.Tsp;
using Model;
using Model.Model2504;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Logic
{
    public static class App2504
    {
        

        //実態
        static Io2504Abstract m2504 = null;

        /// <summary>
        /// 前回の装置が終了した時の「ローパスフィルタ」を記録するフィールド．
        /// </summary>
        static LowPassFilter lastLowPassFilter = LowPassFilter.GetDefault();

        /// <summary>
        /// 前回の装置が終了した時の「サンプリング周波数」を記録するフィールド．
        /// </summary>
        static SamplingRate lastSamplingRate = SamplingRate.GetDefault();

        /// <summary>
        /// An unknown device type throws before m2504 is assigned; otherwise the steps below run in
        /// a fixed order.
        /// </summary>
        public static void Open()
        {
            {
                if (Model.ConstValues.IoDevice == ConstValues.IoDeviceType.Offline)
                {
                    m2504 = new Io2504Offline();
                }
                else if (Model.ConstValues.IoDevice == ConstValues.IoDeviceType.Device)
                {
                    m2504 = new Model2504();
                }
                else
                {
                    throw new Exception("IOデバイスの選択エラー");
                }

                m2504.Open();
                m2504.Initialize();
                // SetFirstValues runs last, so the defaults are written to a device that has
                // already been opened and initialized.
                SetFirstValues();
            }
        }

        /// <summary>
        /// アプリ起動時に，初めて本装置に値を登録する必要があります。
        /// その際，本メソッドにより，サンプリング周波数とローパスフィルタの値を登録します。
        /// </summary>
        public static void SetFirstValues()
        {
            // The defaults go through setSamplingRateAndLpf, so the cached pair matches the
            // device. Loop count 0 with cyclic boot off writes 0 to LOP.
            setSamplingRateAndLpf(SamplingRate.GetDefault(), LowPassFilter.GetDefault());
            SetLoopCount(0, false);
        }

        /// <summary>
        /// 装置内に「サンプリング周波数」と「ローパスフィルタ」を登録するメソッド。
        /// 【不具合対応】 レジスタRATE（～が0～15で与えられる）
        /// たとえば，48kHzフィルタありであれば，0001（10進数 1）である。
        /// 96kHzフィルタなしであれば，0100（10進数4）である。
        /// ７番ビット目が１つ目のフィルタの設定，６番ビット目が２つ目の設定であり，そこに
        /// サンプリングレートの設定を与えることになる。
        /// </summary>
        /// <param name="samplingRate"></param>
        /// <param name="lpf"></param>
        private static void setSamplingRateAndLpf(SamplingRate samplingRate, LowPassFilter lpf)
        {
            // RATE holds both settings, so the sum of the two codes is written as one value.
            // Caching the pair afterwards lets SetSamplingRate and SetLowPassFilter change one
            // half and write the other unchanged. If the write throws, the cache keeps the
            // previous pair.
            m2504.WriteRegister(Register2504.RATE, (ushort)(samplingRate.Code + lpf.Code));

            lastSamplingRate = samplingRate;
            lastLowPassFilter = lpf;
        }

        /// <summary>
        /// サンプリング周波数を設定する。
        /// </summary>
        /// <param name="samplingRate"></param>
        public static void SetSamplingRate(SamplingRate samplingRate)
        {
            setSamplingRateAndLpf(samplingRate, lastLowPassFilter);
        }

        /// <summary>
        /// ローパスフィルタを設定する。
        /// </summary>
        /// <param name="lpf"></param>
        public static void SetLowPassFilter(LowPassFilter lpf)
        {
            setSamplingRateAndLpf(lastSamplingRate, lpf);
        }

        /// <summary>
        /// SGで出力する開始場所
        /// </summary>
        /// <param name="begin"></param>
        public static void SetBegin(byte begin)
        {
            // BEGIN and END take a block index from 0 to 255. The TransferWave methods always set
            // BEGIN to 0 and derive END from the wave length.
            m2504.WriteRegister(Register2504.BEGIN, (ushort)(begin));
        }

        /// <summary>
        /// SGで出力する最終場所
        /// </summary>
        /// <param name="end"></param>
        public static void SetEnd(byte end)
        {
            m2504.WriteRegister(Register2504.END, (ushort)(end));
        }

        /// <summary>
        /// 同時計測において主導権をどちらが握るか
        /// </summary>
        /// <param name="map"></param>
        public static void SetMap(byte map)
        {
            m2504.WriteRegister(Register2504.MAP, (ushort)(map));
        }

        /// <summary>
        /// The register value is read back and only its low 8 bits are kept.
        /// </summary>
        public static byte GetBegin()
        {
            return (byte)(m2504.ReadRegister(Register2504.BEGIN));
        }

        public static byte GetEnd()
        {
            return (byte)(m2504.ReadRegister(Register2504.END));
        }



        /// <summary>
        /// 計測するか否かのフラグ
        /// </summary>
        /// <param name="isTrigger">出力を有効とするか</param>
        /// <param name="readCHA">チャンネルAからの入力を有効とするか</param>
        /// <param name="readChB">チャンネルBチャンネルからの入力を有効とするか</param>
        /// <param name="isLoop">ループ出力を有効とするか</param>
        public static void Measure(bool isTrigger, bool readCHA, bool readChB, bool isLoop)
        {
            // Bit layout: 0x01 output trigger, 0x02 channel A input, 0x04 channel B input, 0x80
            // loop. For example, trigger, A and loop give 0x83. IsBusy reads the low three bits
            // back.
            byte measureBits = 0;
            if (isTrigger)
            {
                measureBits += 0x001;
            }

            if (readCHA)
            {
                measureBits += 0x002;
            }

            if (readChB)
            {
                measureBits += 0x004;
            }

            if (isLoop)
            {
                measureBits += 0x080;
            }


            m2504.WriteRegister(Register2504.MEASURE, (ushort)measureBits);
        }

        /// <summary>
        /// ループ回数をセットする
        /// </summary>
        /// <param name="count">ループ回数(最大127)</param>
        /// <param name="isEnableCyclicBoot">最後のループの後、プログラムの終了を実行するならばtrue</param>
        public static void SetLoopCount(byte count, bool isEnableCyclicBoot)
        {
            // The count fills the low 7 bits, so anything above 127 is clamped, and bit 7 carries
            // the cyclic-boot flag. For example, count 200 with the flag set gives 127 + 0x80 =
            // 0xFF.
            if (!(count < 128))
            {
                count = 127;
            }

            byte loopBits = count;
            if (isEnableCyclicBoot)
            {
                loopBits += 0x80;
            }

            m2504.WriteRegister(Register2504.LOP, (ushort)loopBits);
        }

        /// <summary>
        /// ループ回数を取得する
        /// </summary>
        /// <returns></returns>
        public static int GetLoopCount()
        {
            // This returns the whole LOP value, so 0x80 is included in the result when cyclic boot
            // was set.
            return m2504.ReadRegister(Register2504.LOP);
        }



        /// <summary>
        /// チャンネルAの波を書き込む時に使うことを想定したメソッド
        /// </summary>
        /// <param name="values"></param>
        public static void WriteWaveChannelA(System.Int16[] values)
        {
            m2504.WriteMemory(Register2504.ChAWrite, 0x00, values);
        }

        /// <summary>
        /// チャンネルBの波を書き込む時に使うことを想定したメソッド
        /// </summary>
        /// <param name="values"></param>
        public static void WriteWaveChannelB(System.Int16[] values)
        {
            m2504.WriteMemory(Register2504.ChBWrite, 0x00, values);
        }

        /// <summary>
        /// チャンネルCの波を書き込む時に使うことを想定したメソッド
        /// </summary>
        /// <param name="values"></param>
        public static void WriteWaveChannelC(System.Int16[] values)
        {
            m2504.WriteMemory(Register2504.ChCWrite, 0x00, values);
        }

        /// <summary>
        /// 指定場所から先のメモリを読み取るメソッド
        /// </summary>
        /// <param name="firstAddress"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static short[] GetWaveChannelA(byte firstAddress, int length)
        {
            // Both flags are passed to ReadMemory unchanged. The A, B and C readers differ only in
            // the memory they name.
            return m2504.ReadMemory(Register2504.ChARead, firstAddress, length, true, false);
        }

        /// <summary>
        /// 指定場所から先のメモリを読み取るメソッド
        /// </summary>
        /// <param name="firstAddress"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static short[] GetWaveChannelB(byte firstAddress, int length)
        {
            return m2504.ReadMemory(Register2504.ChBRead, firstAddress, length, true, false);
        }

        /// <summary>
        /// 指定場所から先のメモリを読み取るメソッド
        /// </summary>
        /// <param name="firstAddress"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static short[] GetWaveChannelC(byte firstAddress, int length)
        {
            return m2504.ReadMemory(Register2504.ChCRead, firstAddress, length, true, false);
        }

        public static void Dispose()
        {
            //終了処理
            if (m2504 != null)
            {
                // This does nothing when Open never ran. m2504 is not cleared, so IsOpen still
                // returns true afterwards.
                m2504.Dispose();
            }
        }

        /// <summary>
        /// SG出力可能なメモリに，疑似sin波信号を記録するメソッド
        /// </summary>
        /// <param name="samplingRate"></param>
        /// <param name="frequency"></param>
        /// <param name="amp"></param>
        /// <param name="length"></param>
        public static void SetSquareSignal(int samplingRate, int frequency, double amp, int length)
        {
            // amp is a fraction of full scale, so 1.0 gives peaks of ±32767. Each sample is
            // amp·sin(2π·f·n/Fs); for example, Fs 48000 and f 1000 give a 48-sample period. The
            // result is written to channel C from address 0.
            amp = amp * 32767;
            System.Int16[] signal = new short[length];
            for (int n = 0; n < signal.Length; n++)
            {
                // n is cast to double so n/samplingRate is not integer division, which would give
                // 0 for every n below samplingRate.
                signal[n] = (short)(amp * Math.Sin(2 * Math.PI * frequency * ((double)n / samplingRate)));
            }

            m2504.WriteMemory(Register2504.ChCWrite, 0x00, signal);
        }

        /// <summary>
        /// SG出力可能なメモリに，指定した信号を記録するメソッド
        /// </summary>
        /// <param name="data"></param>
        public static void SetDebugSignal(System.Int16[] data)
        {
            m2504.WriteMemory(Register2504.ChCWrite, 0x00, data);
        }

        /// <summary>
        /// This builds the same sampled sine as SetSquareSignal and writes it to channel C from
        /// address 0.
        /// </summary>
        public static void SetSinSignal(int samplingRate, int frequency, double amp, int length)
        {



            amp = amp * 32767;
            System.Int16[] signal = new short[length];
            for (int n = 0; n < signal.Length; n++)
            {
                signal[n] = (short)(amp * Math.Sin(2 * Math.PI * frequency * ((double)n / samplingRate)));
            }

            m2504.WriteMemory(Register2504.ChCWrite, 0x00, signal);
        }

        /// <summary>
        /// SG出力可能なメモリに，信号を記録するメソッド
        /// </summary>
        /// <param name="signal"></param>
        public static void SetSignal(System.Int16[] signal, int startAddress)
        {
            // The data always lands at address 0. Only the BEGIN register moves to startAddress,
            // truncated to a byte.
            m2504.WriteMemory(Register2504.ChCWrite, 0x00, signal);
            SetBegin((byte)startAddress);
        }

        /// <summary>
        /// 計測結果のメモリをクリアするメソッド
        /// </summary>
        public static void ClearMemory(int length)
        {
            // A zero-filled array of the given length is written over the start of all three
            // channel memories.
            System.Int16[] signal = new short[length];
            m2504.WriteMemory(Register2504.ChAWrite, 0x00, signal);
            m2504.WriteMemory(Register2504.ChBWrite, 0x00, signal);
            m2504.WriteMemory(Register2504.ChCWrite, 0x00, signal);
        }

        /// <summary>
        /// 装置が使用中であるか確認する。
        /// </summary>
        /// <returns></returns>
        public static bool IsBusy()
        {
            int measureRegister = m2504.ReadRegister(Register2504.MEASURE);
            // This masks the trigger, channel A and channel B bits set by Measure. The loop bit
            // 0x80 on its own does not count as busy.
            int busyBits = 0x0007 & measureRegister;

            if (busyBits == 0x00)
            {
                return false;
            }
            return true;
        }


        
        /// <summary>
        /// This reports only whether Open has assigned a device instance.
        /// </summary>
        internal static bool IsOpen()
        {
            if (m2504 == null) { return false; }
            return true;
        }

        internal static void GetWaveChannelAB(int readLength, out short[] dataA, out short[] dataB)
        {
            List<short> listA, listB;
            // ReadAbMemory fills both lists in one call, and they are then turned into arrays for
            // the caller.
            m2504.ReadAbMemory(readLength, out listA, out listB);
            dataA = listA.ToArray();
            dataB = listB.ToArray();
        }

        /// <summary>
        /// 1ループ出力する。
        /// </summary>
        /// <param name="samplingRate"></param>
        /// <param name="timeWave"></param>
        public static int TransferWaveSimple(SamplingRate samplingRate, double[] timeWave)
        {
            // The simple transfer uses no lead-in margin. CountParam is shared state, so this also
            // changes what GetLastRegisterInfo reports.
            CountParam.MarginSizeChC = 0;
            
            //開始場所は0であることは決まっている
            SetBegin(0);

            //配列長さが1000なら，配列要素数999まで入る。
            //4000長さなら，
            //終了場所を，配列長さを配列幅で割った、小数点以下を切上げた値から1引いた値 
            //とする

            int EndAdress = (int)(Math.Ceiling((double)(CountParam.MarginSizeChC + timeWave.Length) / ConstValues.BEGIN_END_LENGTH) - 1);
            // With block size L, a wave of 2.5·L samples gives ceil(2.5) − 1 = 2, which means
            // blocks 0 to 2; a wave of exactly 2·L gives 1. This integer check adds one block if
            // the floating-point ceiling came out short of the sample count.
            if ((EndAdress + 1) * ConstValues.BEGIN_END_LENGTH < CountParam.MarginSizeChC + timeWave.Length)
            {
                EndAdress++;
            }

            // END is an 8-bit register, so no more than 256 blocks can be addressed.
            if (EndAdress > 255)
            {
                throw new Exception("不正なEND値：" + EndAdress);
            }

            SetEnd((byte)EndAdress);

            //メモリ量を，終了アドレス × 配列幅 とする。
            
            int length = (1 + EndAdress) * ConstValues.BEGIN_END_LENGTH;

            //たとえば，1000波形が配列長さなら，配列要素数999までが指定される。
            //1000波形が配列長さなら，配列要素は1000
            //最終アドレス+1要素数         

            //値を入れて宣言
            System.Int16[] signal = new short[length];
            // The buffer is a whole number of blocks. Samples past the wave stay 0, so the padding
            // is output as zero codes.
            for (int i = 0; i < timeWave.Length; i++)
            {
                signal[i] = SgCal.GetCode(timeWave[i]);
            }

            // SetSignal writes the buffer to channel C at address 0 and sets BEGIN to 0 again. The
            // returned value is the padded length, not timeWave.Length.
            SetSignal(signal, 0);
            return length;
        }


        /// <summary>
        /// 指定した波形を、指定したループ回数で転送する
        /// </summary>
        /// <param name="samplingRate">サンプリング周波数</param>
        /// <param name="timeWave">波形</param>
        /// <param name="loopCount">回数</param>
        /// <returns></returns>
        public static int TransferWave(SamplingRate samplingRate, double[] timeWave, int loopCount)
        {
            // The margin comes from ManualSampleNumber and is stored for both the output side
            // (ChC) and the input side (ChAB).
            int margin = CountParam.ManualSampleNumber;
            CountParam.MarginSizeChAB = margin;
            CountParam.MarginSizeChC = margin;

            //開始場所は0であることは決まっている
            SetBegin(0);

            //配列長さが1000なら，配列要素数999まで入る。
            //4000長さなら，
            //終了場所を，配列長さを配列幅で割った、小数点以下を切上げた値から1引いた値 
            //とする

            int EndAdress = (int)(Math.Ceiling((double)(CountParam.MarginSizeChC + loopCount * timeWave.Length) / ConstValues.BEGIN_END_LENGTH) - 1);
            // The total sample count is margin + loopCount × wave length, rounded up to whole
            // blocks in the same way as TransferWaveSimple.
            if ((EndAdress + 1) * ConstValues.BEGIN_END_LENGTH < CountParam.MarginSizeChC + loopCount * timeWave.Length)
            {
                EndAdress++;
            }

            if (EndAdress > 255)
            {
                throw new Exception("不正なEND値：" + EndAdress);
            }

            SetEnd((byte)EndAdress);

            //メモリ量を，終了アドレス × 配列幅 とする。
            int length = (1 + EndAdress) * ConstValues.BEGIN_END_LENGTH;

            //たとえば，1000波形が配列長さなら，配列要素数999までが指定される。
            //1000波形が配列長さなら，配列要素は1000
            //最終アドレス+1要素数         

            //値を入れて宣言
            System.Int16[] signal = new short[length];


            //先頭の余白に波形の末尾を循環して埋める
            for (int i = 0; i < CountParam.MarginSizeChC; i++)
            {
                // The margin is filled backwards from its end with the wave's tail, wrapping when
                // the margin is longer than the wave, so it runs straight into the first period.
                // For example, wave w0–w3 with margin 6 gives w2 w3 w0 w1 w2 w3 before the first
                // w0. An empty wave with a nonzero margin makes the modulo throw
                // DivideByZeroException.
                int index = CountParam.MarginSizeChC - i - 1;
                int sourceIndex = timeWave.Length - (i % timeWave.Length) - 1;
                signal[index] = SgCal.GetCode(timeWave[sourceIndex]);
            }

            //本物TSP信号
            for (int i = 0; i < loopCount; i++)
            {
                for (int j = 0; j < timeWave.Length; j++)
                {
                    // Periods are placed back to back after the margin. loopCount 0 leaves only
                    // the margin followed by zero padding.
                    int index = CountParam.MarginSizeChC + i * timeWave.Length + j;
                    signal[index] = SgCal.GetCode(timeWave[j]);
                }
            }

            SetSignal(signal, 0);

            // MyDebug writes both the source wave and the transferred codes to CSV.
            MyDebug.WriteCsvFromSignal("TSP信号波形.csv", timeWave);
            MyDebug.WriteCsvFromSignal("SG転送波形.csv", signal);
            return length;
        }

        public static string GetLastRegisterInfo()
        {
            StringBuilder sb = new StringBuilder();
            // These are the values cached in m2504.Setting rather than a fresh device read, headed
            // by their last update time.
            sb.AppendLine(m2504.Setting.LastUpdateDateTime.ToString("HH:mm:ss"));
            sb.AppendLine("Lpc:\t" + m2504.Setting.Lpc);
            sb.AppendLine("Fs:\t" + m2504.Setting.Fs);
            sb.AppendLine("Begin:\t" + m2504.Setting.Begin);
            sb.AppendLine("End:\t" + m2504.Setting.End);
            sb.AppendLine("Lop:\t" + m2504.Setting.Lop);
            sb.AppendLine("Meas:\t" + m2504.Setting.Measure);
            sb.AppendLine("MarginSizeForChC:\t" + CountParam.MarginSizeChC);
            sb.AppendLine("ManualSampleNumber:\t" + CountParam.ManualSampleNumber);

            return sb.ToString();
        }


    }
}
