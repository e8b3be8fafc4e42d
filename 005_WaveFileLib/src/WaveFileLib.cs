/*
 * Converts mono waveforms, held as double arrays in the -1 to 1 range, to and from a CSV text
 * layout and 16-bit or 24-bit PCM WAV files. WaveData stores the sampling rate and the sample
 * array, and it provides duration, zeroing and RMS normalization; the three derived classes add
 * Save and Load. Each Load parses the file, builds a new array and passes it to SetWaveContents,
 * which the WAV classes override to keep their private Header's sample rate and byte rate in step.
 * The WAV Save methods size the Header from Contents.Length before writing the 44-byte header and
 * then the samples, so Contents must be set first. A static method also lists the raw header
 * fields of a WAV file as text.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;

namespace WaveFileLib
{
    /// <summary>
    /// 波形データ（サンプリング周波数と波形内容）を保持する基底クラス
    /// </summary>
    public class WaveData
    {
        // サンプリング周波数[Hz]
        public int SamplingRate { get; protected set; }
        // 波形データ(-1以上１以下)
        public double[] Contents { get; protected set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WaveData()
        {
            // 波形なし
            SamplingRate = 0;
            Contents = null;
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="samplingRate">サンプリング周波数[Hz]</param>
        /// <param name="contents">波形内容(-1以上１以下)</param>
        public WaveData(int samplingRate, double[] contents)
        {
            // The call goes through the virtual SetWaveContents, so a derived override already
            // runs from this base constructor, before the derived constructor body.
            SetWaveContents(samplingRate, contents);
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="from">コピー元</param>
        public WaveData(WaveData from)
        {
            // Only the array reference is taken over, so both objects share one sample array, and
            // Clear or NormalizeRms on either one changes the other.
            SetWaveContents(from.SamplingRate, from.Contents);
        }

        /// <summary>
        /// 波形ファイルのヘッダー情報を返す
        /// </summary>
        /// <param name="filePath">開くファイルの名前を含むファイルパス</param>
        /// <returns>ヘッダーの各項目を「名前:値」の行で並べた文字列</returns>
        public static string GetWaveHeaderInfo(string filePath)
        {
            // Reads the fields in the fixed canonical 44-byte order without checking any tag, and
            // returns them as lines of "name:<tab>value". The data tag and size are read directly
            // after 16 bytes of format fields, so any extra format bytes or another chunk at that
            // point show up as the data fields. A file shorter than the header makes BitConverter
            // fail on a short byte array.
            var ret = new StringBuilder();
            //ファイルを開く
            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            using (var reader = new BinaryReader(fs))
            {
                // RIFF
                Encoding enc = Encoding.GetEncoding(20127); // ASCII
                // Code page 20127 decodes the four tag bytes as US-ASCII.
                string text = enc.GetString(reader.ReadBytes(4));
                add("RIFF", text);

                // ヘッダサイズ
                uint FileSize = BitConverter.ToUInt32(reader.ReadBytes(4), 0) + 8;
                // The RIFF size field excludes the 8 bytes of the tag and the size itself, so
                // adding 8 gives the whole file length. For example, a stored 3036 is shown as
                // 3044.
                add("FileSize", FileSize.ToString());

                // WAVE
                text = enc.GetString(reader.ReadBytes(4));
                add("WAVE", text);

                // fmt
                text = enc.GetString(reader.ReadBytes(4));
                add("fmt----", text);

                // FormatChunkSize
                uint FormatChunkSize = BitConverter.ToUInt32(reader.ReadBytes(4), 0);
                add("FormatChunkSize", FormatChunkSize.ToString());

                // FormatID
                uint FormatID = BitConverter.ToUInt16(reader.ReadBytes(2), 0);
                // The 16-bit fields are widened to uint only for display; 1 here means integer
                // PCM.
                add("FormatId", FormatID.ToString());

                // Channel
                uint Channel = BitConverter.ToUInt16(reader.ReadBytes(2), 0);
                add("Channel", Channel.ToString());

                // SampleRate
                uint SampleRate = BitConverter.ToUInt32(reader.ReadBytes(4), 0);
                add("SampleRate", SampleRate.ToString());

                // BytePerSec
                uint BytePerSec = BitConverter.ToUInt32(reader.ReadBytes(4), 0);
                add("BytePerSec", BytePerSec.ToString());

                // BlockSize
                uint BlockSize = BitConverter.ToUInt16(reader.ReadBytes(2), 0);
                add("BlockSize", BlockSize.ToString());

                // BitPerSample
                uint BitPerSample = BitConverter.ToUInt16(reader.ReadBytes(2), 0);
                add("BitPerSample", BitPerSample.ToString());

                // data
                text = enc.GetString(reader.ReadBytes(4));
                // This tag is expected to read "data" only when the format chunk is exactly 16
                // bytes long.
                add("Data----", text);

                // DataChunkSize
                uint DataChunkSize = BitConverter.ToUInt32(reader.ReadBytes(4), 0);
                add("DataChunkSize", DataChunkSize.ToString());
            }
            // The local function add is declared after the return, and it appends to ret through
            // the closure.
            return ret.ToString();
            // nameとvalueを文字列に追加
            void add(string name, string value)
            {
                // Environment.NewLine makes the line ending platform dependent.
                ret.Append(name).Append(":\t").Append(value).Append(Environment.NewLine);
            }
        }

        /// <summary>
        /// 波形の時間長[sec]を返す
        /// </summary>
        public double DurationSec
        {
            get
            {
                // A waveform that was never set reports 0 seconds instead of throwing.
                if(Contents == null)
                {
                    return 0;
                }
                else
                {
                    // The duration is the sample count divided by the rate, for example 96000
                    // samples at 48000 Hz gives 2.0. A zero rate gives infinity, or NaN when the
                    // array is empty.
                    return (double)Contents.Length / (double)SamplingRate;
                }
            }
        }

        /// <summary>
        /// 波形を変更する
        /// </summary>
        /// <param name="samplingRate">サンプリング周波数[Hz]</param>
        /// <param name="contents">波形内容(-1以上１以下)</param>
        public virtual void SetWaveContents(int samplingRate, double[] contents)
        {
            // The array is stored by reference and not copied; the -1 to 1 range is not checked.
            SamplingRate = samplingRate;
            Contents = contents;
        }

        /// <summary>
        /// コンテンツをクリアする（同じ配列数の０を詰める）
        /// </summary>
        public void Clear()
        {
            // The existing array is overwritten in place, so its length stays the same and any
            // object sharing the array sees the zeros. Contents must not be null.
            for(int i = 0; i < Contents.Length; i++)
            {
                Contents[i] = 0;
            }
        }

        /// <summary>
        /// 波形のRMS値が指定値になるようゲインを調整する
        /// </summary>
        /// <param name="limit">RMS値の目標値</param>
        /// <returns>調整できた場合はtrue。
        /// クリッピングが発生する場合はfalseが返却され、
        /// 波形は変更されない。</returns>
        public bool NormalizeRms(double limit)
        {
            // Computes the RMS and the peak in one pass, then derives the gain as limit/RMS. The
            // gain is applied only when the scaled peak stays at or below 1.
            double effectiveSum = 0;
            double maxRaw = 0;
            for (int i = 0; i < Contents.Length; i++)
            {
                effectiveSum += Math.Pow(Contents[i], 2);
                if (maxRaw < Math.Abs(Contents[i]))
                {
                    maxRaw = Math.Abs(Contents[i]);
                }
            }
            // The mean of the squares, followed by the square root on the next line, gives the
            // RMS.
            effectiveSum /= Contents.Length;
            effectiveSum = Math.Sqrt(effectiveSum);
            // For example, samples {0.5, -0.5} give an RMS of 0.5; a limit of 0.2 gives a gain of
            // 0.4 and a scaled peak of 0.2, so the samples become {0.2, -0.2}.
            var gain = limit / effectiveSum;
            maxRaw *= gain;
            // クリップする場合、無音でゲインが求まらない場合は調整しない
            if (!(maxRaw <= 1))
            {
                // This also handles the degenerate cases. Silence gives an RMS of 0, so the gain
                // is infinity and 0*infinity is NaN; an empty array gives 0/0 = NaN. The test
                // !(NaN <= 1) is true, so the method returns false without touching the samples.
                return false;
            }
            else
            {
                // ゲイン補正
                for (int i = 0; i < Contents.Length; i++)
                {
                    // The scaling happens in place, only after the check has passed, so a false
                    // result leaves every sample unchanged.
                    Contents[i] = Contents[i] * gain;
                }
                return true;
            }
        }

        /// <summary>
        /// Contents内容をバイナリとして返す
        /// </summary>
        /// <returns>波形のバイナリ</returns>
        public virtual byte[] GetContentsBytes()
        {
            // Classes that do not override this method, which include WaveCsvFile and
            // WaveFileMono16, return null.
            return null;
        }

    }

    /// <summary>
    /// ファイル入出力をする、WaveDataクラスをCSVファイルとして扱うクラス
    /// </summary>
    public class WaveCsvFile : WaveData
    {
        // ヘッダー名
        private const string Header = "WavCSVファイル";
        // ファイルフォーマットのバージョン番号
        private const string FileVersion = "1";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WaveCsvFile() : base() { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="from">コピー元</param>
        public WaveCsvFile(WaveData from) : base(from) { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="samplingRate">サンプリング周波数[Hz]</param>
        /// <param name="contents">波形内容(-1以上１以下)</param>
        public WaveCsvFile(int samplingRate, double[] contents) : base(samplingRate, contents) { }

        /// <summary>
        /// 指定されたファイルにCSVで保存する
        /// </summary>
        /// <param name="filePath">保存ファイルのパス情報</param>
        public void Save(string filePath)
        {
            // 指定されたファイルパスでファイルを新規作成
            using (StreamWriter sw = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                // 出力する文字列データを作成する
                StringBuilder sb = new StringBuilder();

                // 0行
                //　フォーマット種別
                sb.AppendLine(Header);

                // 1行
                // フォーマットバージョン
                sb.Append("ファイルバージョン").Append(",").AppendLine(FileVersion);

                // 2行
                // サンプリング周波数
                sb.Append("サンプリング周波数").Append(",").Append(SamplingRate.ToString()).AppendLine(",[Hz]");

                // 3行
                // データのサンプル数
                sb.Append("データ長").Append(",").Append(Contents.Length.ToString()).AppendLine(",[点]");

                // 4行
                // データの時間長
                sb.Append("時間長").Append(",").Append(((double)Contents.Length / (double)SamplingRate).ToString("0.000", CultureInfo.InvariantCulture)).AppendLine(",[sec]");
                // Row 5 is left empty, so the header rows are 0 to 6 and the samples start at row
                // 7, which is the offset Load relies on.
                sb.AppendLine();

                // 6行
                // 区切り文字
                sb.AppendLine("n,wave");

                // Each row is "index,value". The invariant culture keeps '.' as the decimal mark,
                // so the value never contains a ',' that would split the column.
                for (int i = 0; i < Contents.Length; i++)
                {
                    // 7行～データの行
                    sb.Append(i.ToString()).Append(",").AppendLine(Contents[i].ToString(CultureInfo.InvariantCulture));
                }
                // ファイルに書き込む
                sw.Write(sb.ToString());
            }
        }
        /// <summary>
        /// 指定されたファイルからCSVファイルを開く
        /// </summary>
        /// <param name="filePath">保存ファイルのパス情報</param>
        public void Load(string filePath)
        {
            // Encoding.UTF8 matches the encoding used by Save. The byte order mark that
            // StreamWriter writes is consumed here, so row 0 compares equal to Header.
            using (StreamReader sr = new StreamReader(filePath, Encoding.UTF8))
            {
                // txtからcsvファイル全部を読み込む
                var txt = sr.ReadToEnd();
                // csvファイルの行ごとの文字列配列
                var lines = txt.Split('\n');
                // 行配列/列配列/ヘッダー文字列/エラー文字列
                checkKeyword(lines, 0, 0, Header, "ヘッダーが異なる");
                // 行配列/列配列/Check文字列/エラー文字列
                checkKeyword(lines, 1, 1, FileVersion, "ファイルバージョンが異なる");
                // 行配列/列配列
                int fs = getInt(lines, 2, 1);
                // The sample count in row 3 decides how many data rows are read. A count larger
                // than the rows present makes the row index go out of range, and a negative count
                // makes the array allocation throw.
                int length = getInt(lines, 3, 1);
                // The duration is parsed, so a non-numeric row 4 throws IOException, but its value
                // is not used afterwards.
                double duration = getDouble(lines, 4, 1);
                // Splitting on '\n' alone leaves a trailing '\r' on each line when the file was
                // written with CRLF endings; the helpers remove it with Trim.
                double[] contents = new double[length];
                for (int i = 0; i < length; i++)
                {
                    // The data rows start at row 7, after the six header rows and the "n,wave"
                    // row. Only column 1 is read; the index in column 0 is ignored.
                    contents[i] = getDouble(lines, 7 + i, 1);
                }
                // The file's rate and the new array go through SetWaveContents, replacing the
                // previous waveform only after every row has parsed.
                SetWaveContents(fs, contents);
            }
        }

        /// <summary>
        /// ,区切りの行/列から指定のキーワードか調べて、違えばエラー
        /// </summary>
        /// <param name="allLines">テキストファイルの各行の配列</param>
        /// <param name="row">行</param>
        /// <param name="column">列</param>
        /// <param name="keyword">文字列キーワード</param>
        /// <param name="errorMessage">エラー文言</param>
        internal static void checkKeyword(string[] allLines, int row, int column, string keyword, string errorMessage)
        {
            // A row or column that does not exist throws IndexOutOfRangeException, not
            // IOException.
            var line = allLines[row];
            var columns = line.Split(',');
            // Trim removes surrounding whitespace, including the '\r' left by splitting CRLF text
            // on '\n'.
            var str = columns[column].Trim();
            if (str != keyword)
            {
                // The message reports the value that was actually found after the given text.
                throw new IOException(errorMessage + ":" + str);
            }
        }
        /// <summary>
        /// ,区切りの行/列の文字列をIntへの変換する
        /// </summary>
        /// <param name="allLines">テキストファイルの各行の配列</param>
        /// <param name="row">行</param>
        /// <param name="column">列</param>
        internal static int getInt(string[] allLines, int row, int column)
        {
            var line = allLines[row];
            var columns = line.Split(',');
            var str = columns[column].Trim();
            // int.TryParse uses the current culture here, unlike getDouble, which parses with the
            // invariant culture.
            if (int.TryParse(str, out int value))
            {
                return value;
            }
            else
            {
                throw new IOException(row.ToString() + "行目," + column.ToString() + "列目の文字列「" + str + "」がint型に変換できません");
            }
        }
        /// <summary>
        /// ,区切りの行/列の文字列をdoubleへの変換する
        /// </summary>
        /// <param name="allLines">テキストファイルの各行の配列</param>
        /// <param name="row">行</param>
        /// <param name="column">列</param>
        internal static double getDouble(string[] allLines, int row, int column)
        {
            var line = allLines[row];
            var columns = line.Split(',');
            var str = columns[column].Trim();
            // NumberStyles.Float accepts a sign, a decimal point and an exponent such as 1E-05,
            // which is needed for small values written by double.ToString.
            if( double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                return value;
            }
            else
            {
                throw new IOException(row.ToString() + "行目," + column.ToString() + "列目の文字列「" + str + "」がdouble型に変換できません");
            }
        }
    }

    /*
     * wavファイルの入出力ルーチン
     */
    /// <summary>
    /// ファイル入出力をする、WaveDataクラスを24ビット/モノラルWAVファイルの内容として
    /// 扱うクラス
    /// </summary>
    public class WaveFileMono24 : WaveData
    {
        // モノラル24ビットwavヘッダー情報管理クラス
        private Header header = new Header();
        // -1以上1以下を整数に対応させる値（2の23乗-1）
        private double MaxValue24 = 8388607.0;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WaveFileMono24() : base() { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="from">コピー元</param>
        public WaveFileMono24(WaveData from) : base(from) { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="samplingRate">サンプリング周波数[Hz]</param>
        /// <param name="contents">波形内容(-1以上１以下)</param>
        public WaveFileMono24(int samplingRate, double[] contents) : base(samplingRate, contents) { }

        /// <summary>
        /// 波形を変更する
        /// </summary>
        /// <param name="samplingRate">サンプリング周波数[Hz]</param>
        /// <param name="contents">波形内容(-1以上１以下)</param>
        public override void SetWaveContents(int samplingRate, double[] contents)
        {
            // The header field initializer runs before any base constructor, so the header already
            // exists when WaveData's constructor calls this override.
            base.SetWaveContents(samplingRate, contents);
            header.SampleRate = (uint)samplingRate;
            // The byte rate is the block size times the rate, for example 3 × 48000 = 144000.
            header.BytePerSec = (uint)(header.BlockSize * samplingRate);
        }

        /// <summary>
        /// 指定されたファイルに保存する
        /// </summary>
        /// <param name="filePath">保存ファイルのパス情報</param>
        public void Save(string filePath)
        {
            // FileMode.Create truncates an existing file.
            using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
            using (BinaryWriter writer = new BinaryWriter(fileStream))
            {
                // The sizes must be set before CreateBytes. For example, 1000 samples with
                // BlockSize 3 give DataChunkSize 3000 and FileSize 3044.
                header.SetLength(Contents.Length);
                writer.Write(header.CreateBytes());

                // The buffer is sized by BlockSize, but every sample is written to three bytes at
                // 3*i.
                byte[] sampleBytes = new byte[header.BlockSize * Contents.Length];
                for (int i = 0; i < Contents.Length; i++)
                {
                    if (0 <= Contents[i])
                    {
                        // Scaling by 2^23-1 and casting truncates toward zero. For example, 0.5
                        // becomes 4194303.5 and then 4194303 (0x3FFFFF), stored little-endian as
                        // FF FF 3F.
                        var sample = (int)(MaxValue24 * Contents[i]);
                        byte low = (byte)(sample & 0xFF);
                        byte middle = (byte)((sample & 0xFF00) >> 8);
                        byte high = (byte)((sample & 0xFF0000) >> 16);
                        sampleBytes[3 * i] = low;
                        sampleBytes[3 * i + 1] = middle;
                        sampleBytes[3 * i + 2] = high;
                    }
                    else
                    {
                        // Negative values are scaled on their magnitude and then negated with
                        // two's complement, keeping the low 24 bits. For example, -1.0 becomes
                        // 8388607, then -8388607 (0xFF800001), which gives bytes 01 00 80.
                        var absValue = (int)((-1.0) * MaxValue24 * Contents[i]);
                        // 2の補数
                        var sample = ~absValue + 1;
                        byte low = (byte)(sample & 0xFF);
                        byte middle = (byte)((sample & 0xFF00) >> 8);
                        byte high = (byte)((sample & 0xFF0000) >> 16);
                        sampleBytes[3 * i] = low;
                        sampleBytes[3 * i + 1] = middle;
                        sampleBytes[3 * i + 2] = high;
                    }
                }
                // The whole sample block is written in one call after the 44-byte header.
                writer.Write(sampleBytes);
            }
        }

        /// <summary>
        /// 指定されたファイルから読み込む
        /// </summary>
        /// <param name="filePath">読み込みファイルのパス情報</param>
        public void Load(string filePath)
        {
            //ファイルを開く
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            using (BinaryReader reader = new BinaryReader(fileStream))
            {
                // Parses the header and leaves the stream positioned at the first data byte.
                header.Load(reader);
                // At least three bytes per block are needed to read one 24-bit sample.
                if (header.BlockSize < 3)
                {
                    throw new ArgumentException("ブロックサイズのエラー：" + header.BlockSize.ToString());
                }
                // データ部
                long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
                // Reads the smaller of the declared data size and the bytes actually left, capped
                // at int.MaxValue; Math.Min widens to long here.
                byte[] bytes = reader.ReadBytes((int)Math.Min(Math.Min(header.DataChunkSize, remaining), int.MaxValue));
                // Integer division drops a trailing partial block, for example 3001 bytes give
                // 1000 samples.
                int length = bytes.Length / header.BlockSize;
                double[] contents = new double[length];
                for (int i = 0; i < length; i++)
                {
                    var low = bytes[header.BlockSize * i];
                    var middle = bytes[header.BlockSize * i + 1];
                    var high = bytes[header.BlockSize * i + 2];
                    // The three bytes are joined little-endian into 0 to 16777215. Only the first
                    // three bytes of each block are used, so with a larger BlockSize the remaining
                    // bytes of each block are skipped.
                    var sample = low + (middle << 8) + (high << 16);
                    // 24bitは最上位bitが符号bit
                    if (!(sample < 8388608))
                    {
                        // 2の補数
                        sample = sample - 16777216;
                    }
                    // For example, bytes 01 00 80 give 8388609; since that is 8388608 or more,
                    // 16777216 is subtracted to get -8388607, which is -1.0. A raw value of
                    // -8388608 gives slightly below -1.
                    contents[i] = sample / MaxValue24;
                }
                // This also sets header.BytePerSec from the loaded BlockSize; the loaded BlockSize
                // and the other header fields stay in the header for later Save and GetHeaderInfo
                // calls.
                SetWaveContents((int)header.SampleRate, contents);
            }
        }

        /// <summary>
        /// Contents内容をバイナリとして返す
        /// </summary>
        /// <returns>24ビットリトルエンディアンの波形バイナリ</returns>
        public override byte[] GetContentsBytes()
        {
            // Produces the same 3-bytes-per-sample encoding as Save, without a header, so the
            // result has 3 × Contents.Length bytes.
            List<byte> ret = new List<byte>();
            for (int i = 0; i < Contents.Length; i++)
            {
                if (0 <= Contents[i])
                {
                    var sample = (int)(MaxValue24 * Contents[i]);
                    byte low = (byte)(sample & 0xFF);
                    byte middle = (byte)((sample & 0xFF00) >> 8);
                    byte high = (byte)((sample & 0xFF0000) >> 16);
                    ret.Add(low);
                    ret.Add(middle);
                    ret.Add(high);
                }
                else
                {
                    var absValue = (int)((-1.0) * MaxValue24 * Contents[i]);
                    // 2の補数
                    var sample = ~absValue + 1;
                    byte low = (byte)(sample & 0xFF);
                    byte middle = (byte)((sample & 0xFF00) >> 8);
                    byte high = (byte)((sample & 0xFF0000) >> 16);
                    ret.Add(low);
                    ret.Add(middle);
                    ret.Add(high);
                }
            }
            return ret.ToArray();
        }

        /*
         * データ部
         */
        /// <summary>
        /// モノラル24ビットwavヘッダー情報
        /// </summary>
        private class Header
        {
            /// <summary>
            /// The defaults describe PCM (format 1), mono, 24-bit, 3 bytes per block, at 96000 Hz
            /// with 288000 = 3 × 96000 bytes per second.
            /// </summary>
            public uint FormatChunkSize = 16;
            public ushort FormatID = 1;
            public ushort Channel = 1;
            public uint SampleRate = 96000;
            public uint BytePerSec = 288000;
            public ushort BlockSize = 3;
            public ushort BitPerSample = 24;

            /// <summary>
            /// FileSize holds the full file length, which is 8 more than the RIFF size field; both
            /// CreateBytes and Load follow this convention.
            /// </summary>
            public uint FileSize;
            public uint DataChunkSize;

            public byte[] CreateBytes()
            {
                // Builds the canonical 44-byte header: the RIFF descriptor at 0, fmt at 12 to 35,
                // and data at 36.
                byte[] bytes = new byte[44];
                Array.Copy(Encoding.ASCII.GetBytes("RIFF"), 0, bytes, 0, 4);
                // Subtracting 8 turns the full length back into the RIFF size field, for example
                // 3044 becomes 3036.
                Array.Copy(BitConverter.GetBytes(FileSize - 8), 0, bytes, 4, 4);
                Array.Copy(Encoding.ASCII.GetBytes("WAVE"), 0, bytes, 8, 4);
                Array.Copy(Encoding.ASCII.GetBytes("fmt "), 0, bytes, 12, 4);
                Array.Copy(BitConverter.GetBytes(FormatChunkSize), 0, bytes, 16, 4);
                Array.Copy(BitConverter.GetBytes(FormatID), 0, bytes, 20, 2);
                Array.Copy(BitConverter.GetBytes(Channel), 0, bytes, 22, 2);
                Array.Copy(BitConverter.GetBytes(SampleRate), 0, bytes, 24, 4);
                Array.Copy(BitConverter.GetBytes(BytePerSec), 0, bytes, 28, 4);
                Array.Copy(BitConverter.GetBytes(BlockSize), 0, bytes, 32, 2);
                Array.Copy(BitConverter.GetBytes(BitPerSample), 0, bytes, 34, 2);
                Array.Copy(Encoding.ASCII.GetBytes("data"), 0, bytes, 36, 4);
                Array.Copy(BitConverter.GetBytes(DataChunkSize), 0, bytes, 40, 4);
                return bytes;
            }
            internal void SetLength(int length)
            {
                // The 44 header bytes are added to the data bytes, for example 3 × 1000 + 44 =
                // 3044.
                FileSize = (uint)(BlockSize * length + 44);
                DataChunkSize = (uint)(BlockSize * length);
            }
            internal void Load(BinaryReader reader)
            {
                Encoding enc = Encoding.GetEncoding(20127); // ASCII

                // The RIFF and WAVE tags are read only to advance the stream; only "fmt " and
                // "data" are compared.
                var text = enc.GetString(reader.ReadBytes(4));
                FileSize = BitConverter.ToUInt32(reader.ReadBytes(4), 0) + 8;
                text = enc.GetString(reader.ReadBytes(4));
                text = enc.GetString(reader.ReadBytes(4));
                // The "fmt " chunk must start at offset 12, directly after the RIFF descriptor.
                if (text != "fmt ")
                {
                    throw new ArgumentException("フォーマットチャンクのエラー：" + text);
                }
                FormatChunkSize = BitConverter.ToUInt32(reader.ReadBytes(4), 0);
                FormatID = BitConverter.ToUInt16(reader.ReadBytes(2), 0);
                Channel = BitConverter.ToUInt16(reader.ReadBytes(2), 0);
                SampleRate = BitConverter.ToUInt32(reader.ReadBytes(4), 0);
                BytePerSec = BitConverter.ToUInt32(reader.ReadBytes(4), 0);
                BlockSize = BitConverter.ToUInt16(reader.ReadBytes(2), 0);
                BitPerSample = BitConverter.ToUInt16(reader.ReadBytes(2), 0);
                // For example, an 18-byte format chunk leaves 2 extra bytes to skip. A size of 16
                // or less skips nothing.
                var excess = (int)FormatChunkSize - 16;
                if (0 < excess)
                {
                    // フォーマットチャンクの16バイトを超えた拡張部分を読み飛ばして、データ部に同期する
                    reader.ReadBytes(excess);
                }

                // The data chunk must follow the format chunk directly; any other chunk at this
                // point raises ArgumentException.
                text = enc.GetString(reader.ReadBytes(4));
                if (text != "data")
                {
                    throw new ArgumentException("データチャンクのエラー：" + text);
                }
                DataChunkSize = BitConverter.ToUInt32(reader.ReadBytes(4), 0);
            }
        }

        /// <summary>
        /// ファイルに対する書き込み情報（情報・データ）
        /// </summary>
        public string GetHeaderInfo()
        {
            StringBuilder ret = new StringBuilder();
            // Adds 8 to the stored FileSize and shows kilobytes with one decimal in the current
            // culture, for example 3044 + 8 = 3052, giving "3.0".
            ret.AppendLine("ファイルサイズ" + "\t" + ((header.FileSize + 8) / 1024.0).ToString("0.0") + "[kbyte]")
                .AppendLine("チャンネル数" + "\t" + header.Channel.ToString())
                .AppendLine("サンプリング周波数" + "\t" + header.SampleRate.ToString() + "[Hz]")
                .AppendLine("データ長" + "\t" + Contents.Length.ToString() + "[点]")
                .AppendLine("ビットレート" + "\t" + header.BitPerSample.ToString() + "[bit]");
            return ret.ToString();
        }
    }

    /// <summary>
    /// ファイル入出力をする、WaveDataクラスを16ビット/モノラルWAVファイルの内容として
    /// 扱うクラス
    /// </summary>
    public class WaveFileMono16 : WaveData
    {
        // モノラル16ビットwavヘッダー情報管理クラス
        private Header header = new Header();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WaveFileMono16() : base() { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="from">コピー元</param>
        public WaveFileMono16(WaveData from) : base(from) { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="samplingRate">サンプリング周波数[Hz]</param>
        /// <param name="contents">波形内容(-1以上１以下)</param>
        public WaveFileMono16(int samplingRate, double[] contents) : base(samplingRate, contents) { }

        /// <summary>
        /// 波形を変更する
        /// </summary>
        /// <param name="samplingRate">サンプリング周波数[Hz]</param>
        /// <param name="contents">波形内容(-1以上１以下)</param>
        public override void SetWaveContents(int samplingRate, double[] contents)
        {
            // This relies on the header field being initialized before the base constructor calls
            // this override.
            base.SetWaveContents(samplingRate, contents);
            header.SampleRate = (uint)samplingRate;
            header.BytePerSec = (uint)(header.BlockSize * samplingRate);
        }

        /// <summary>
        /// 指定されたファイルに保存する
        /// </summary>
        /// <param name="filePath">保存ファイルのパス情報</param>
        public void Save(string filePath)
        {
            // FileMode.Create truncates an existing file before the header and samples are
            // written.
            using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
            using (BinaryWriter writer = new BinaryWriter(fileStream))
            {
                // For example, 1000 samples with BlockSize 2 give DataChunkSize 2000 and FileSize
                // 2044.
                header.SetLength(Contents.Length);
                writer.Write(header.CreateBytes());

                for (int i = 0; i < Contents.Length; i++)
                {
                    // The cast truncates toward zero, so 1.0 becomes 32767, -1.0 becomes -32767
                    // and 0.5 becomes 16383.
                    short sample = (short)(short.MaxValue * Contents[i]);
                    // BitConverter uses the machine's byte order, which matches the little-endian
                    // WAV layout on little-endian hosts.
                    writer.Write(BitConverter.GetBytes(sample));
                }
            }
        }

        /// <summary>
        /// 指定されたファイルから読み込む
        /// </summary>
        /// <param name="filePath">読み込みファイルのパス情報</param>
        public void Load(string filePath)
        {
            //ファイルを開く
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            using (BinaryReader reader = new BinaryReader(fileStream))
            {
                // Reads the header and leaves the reader at the start of the sample bytes.
                header.Load(reader);
                // At least two bytes per block are needed for one 16-bit sample.
                if (header.BlockSize < 2)
                {
                    throw new ArgumentException("ブロックサイズのエラー：" + header.BlockSize.ToString());
                }
                // データ部
                long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
                // The count is bounded by both the declared size and the bytes left, so a
                // truncated file yields fewer samples instead of an error.
                var bytes = reader.ReadBytes((int)Math.Min(Math.Min(header.DataChunkSize, remaining), int.MaxValue));
                int length = bytes.Length / header.BlockSize;
                double[] contents = new double[length];
                for (int i = 0; i < length; i++)
                {
                    // Each sample is read from the first two bytes of its block, so only the first
                    // channel of a wider block is taken.
                    short sample = BitConverter.ToInt16(bytes, header.BlockSize * i);
                    // Dividing by 32767 maps 32767 to 1.0 and -32768 to about -1.00003.
                    contents[i] = sample / (double)short.MaxValue;
                }
                SetWaveContents((int)header.SampleRate, contents);
            }
        }

        /// <summary>
        /// モノラル16ビットwavヘッダー情報
        /// </summary>
        private class Header
        {
            /// <summary>
            /// The defaults describe PCM mono 16-bit at 44100 Hz, with 88200 = 2 × 44100 bytes per
            /// second.
            /// </summary>
            public uint FormatChunkSize = 16;
            public ushort FormatID = 1;
            public ushort Channel = 1;
            public uint SampleRate = 44100;
            public uint BytePerSec = 88200;
            public ushort BlockSize = 2;
            public ushort BitPerSample = 16;

            public uint FileSize;
            public uint DataChunkSize;

            /// <summary>
            /// Uses the same 44-byte layout as the 24-bit header; only the field values differ.
            /// </summary>
            public byte[] CreateBytes()
            {
                byte[] bytes = new byte[44];
                Array.Copy(Encoding.ASCII.GetBytes("RIFF"), 0, bytes, 0, 4);
                Array.Copy(BitConverter.GetBytes(FileSize - 8), 0, bytes, 4, 4);
                Array.Copy(Encoding.ASCII.GetBytes("WAVE"), 0, bytes, 8, 4);
                Array.Copy(Encoding.ASCII.GetBytes("fmt "), 0, bytes, 12, 4);
                Array.Copy(BitConverter.GetBytes(FormatChunkSize), 0, bytes, 16, 4);
                Array.Copy(BitConverter.GetBytes(FormatID), 0, bytes, 20, 2);
                Array.Copy(BitConverter.GetBytes(Channel), 0, bytes, 22, 2);
                Array.Copy(BitConverter.GetBytes(SampleRate), 0, bytes, 24, 4);
                Array.Copy(BitConverter.GetBytes(BytePerSec), 0, bytes, 28, 4);
                Array.Copy(BitConverter.GetBytes(BlockSize), 0, bytes, 32, 2);
                Array.Copy(BitConverter.GetBytes(BitPerSample), 0, bytes, 34, 2);
                Array.Copy(Encoding.ASCII.GetBytes("data"), 0, bytes, 36, 4);
                Array.Copy(BitConverter.GetBytes(DataChunkSize), 0, bytes, 40, 4);
                return bytes;
            }
            internal void SetLength(int length)
            {
                // For example, 2 × 1000 + 44 = 2044, and CreateBytes writes 2036 as the RIFF size.
                FileSize = (uint)(BlockSize * length + 44);
                DataChunkSize = (uint)(BlockSize * length);
            }
            internal void Load(BinaryReader reader)
            {
                Encoding enc = Encoding.GetEncoding(20127); // ASCII

                // The first three tags are read only to move the stream forward. None of them is
                // compared here; only the "data" tag is checked.
                var text = enc.GetString(reader.ReadBytes(4));
                FileSize = BitConverter.ToUInt32(reader.ReadBytes(4), 0) + 8;
                text = enc.GetString(reader.ReadBytes(4));
                // The 16 bytes of format fields follow, and their sizes must add up to the 16 that
                // the excess calculation assumes.
                text = enc.GetString(reader.ReadBytes(4));
                FormatChunkSize = BitConverter.ToUInt32(reader.ReadBytes(4), 0);
                FormatID = BitConverter.ToUInt16(reader.ReadBytes(2), 0);
                Channel = BitConverter.ToUInt16(reader.ReadBytes(2), 0);
                SampleRate = BitConverter.ToUInt32(reader.ReadBytes(4), 0);
                BytePerSec = BitConverter.ToUInt32(reader.ReadBytes(4), 0);
                BlockSize = BitConverter.ToUInt16(reader.ReadBytes(2), 0);
                BitPerSample = BitConverter.ToUInt16(reader.ReadBytes(2), 0);
                // For example, FormatChunkSize 18 skips 2 bytes; 16 or less skips nothing.
                var excess = (int)FormatChunkSize - 16;
                if (0 < excess)
                {
                    // フォーマットチャンクの16バイトを超えた拡張部分を読み飛ばして、データ部に同期する
                    reader.ReadBytes(excess);
                }

                // The data chunk is accepted only directly after the format chunk; anything else
                // throws ArgumentException.
                text = enc.GetString(reader.ReadBytes(4));
                if (text != "data")
                {
                    throw new ArgumentException("データチャンクのエラー：" + text);
                }
                DataChunkSize = BitConverter.ToUInt32(reader.ReadBytes(4), 0);
            }
        }

        /// <summary>
        /// ファイルに対する書き込み情報（情報・データ）
        /// </summary>
        public string GetHeaderInfo()
        {
            StringBuilder ret = new StringBuilder();
            // The kilobyte value is (FileSize + 8) / 1024 with one decimal, and it requires
            // Contents to be set for the sample count line.
            ret.AppendLine("ファイルサイズ" + "\t" + ((header.FileSize + 8) / 1024.0).ToString("0.0") + "[kbyte]")
                .AppendLine("チャンネル数" + "\t" + header.Channel.ToString())
                .AppendLine("サンプリング周波数" + "\t" + header.SampleRate.ToString() + "[Hz]")
                .AppendLine("データ長" + "\t" + Contents.Length.ToString() + "[点]")
                .AppendLine("ビットレート" + "\t" + header.BitPerSample.ToString() + "[bit]");
            return ret.ToString();
        }
    }

}
