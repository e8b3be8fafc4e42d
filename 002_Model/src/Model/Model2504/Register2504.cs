/*
 * Three tables each keep a fixed set of named byte addresses: one for FIFO modes, one for a Max2
 * register set and one for the 2504 registers. The private constructors mean each class gets
 * instances only from its own static readonly fields. Every construction records the new entry in
 * static dictionaries keyed by name and by address, and in a list. The type initializer builds all
 * entries in declaration order, so GetAll returns every entry once any static member is first
 * used.
 */
using System.Collections.Generic;

namespace Model.Model2504
{
    /// <summary>
    /// Max2モデルクラス
    /// </summary>
    public class Max2Mode
    {
        /// <summary>
        /// モード名
        /// </summary>
        private string name;

        /// <summary>
        /// アドレス
        /// </summary>
        private byte address;

        /// <summary>
        /// 名前から逆引き
        /// </summary>
        private static Dictionary<string, Max2Mode> nameBook;

        /// <summary>
        /// アドレスから逆引き
        /// </summary>
        private static Dictionary<byte, Max2Mode> addressBook;

        /// <summary>
        /// 全てのMax2モードのリスト
        /// </summary>
        private static List<Max2Mode> all;

        /// <summary>
        /// モード名を返す
        /// </summary>
        /// <returns>モード名</returns>
        public override string ToString()
        {
            // ToString gives the display name, so string formatting or a list control that formats
            // an instance shows this text instead of the type name.
            return name;
        }

        /// <summary>
        /// アドレスを返す
        /// </summary>
        public byte Address
        {
            get { return address; }
        }

        /// <summary>
        /// 全てのMax2モードのリストを返す
        /// </summary>
        /// <returns>全てのMax2モードのリスト</returns>
        public static List<Max2Mode> GetAll()
        {
            // Returns the shared static list itself rather than a copy, so every caller gets the
            // same object and a change one caller makes is seen by later callers.
            return all;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">モード名</param>
        /// <param name="address">アドレス</param>
        private Max2Mode(string name, byte address)
        {
            this.name = name;
            this.address = address;

            // 辞書とリストを初期化
            if (nameBook == null)
            {
                // The static collections have no initializers, so they are still null when the
                // first static readonly field below runs this constructor. That call creates all
                // three, and later calls reuse them. This works because static field initializers
                // run one after another in textual order during type initialization.
                nameBook = new Dictionary<string, Max2Mode>();
                addressBook = new Dictionary<byte, Max2Mode>();
                all = new List<Max2Mode>();
            }
            // Dictionary.Add throws ArgumentException when the key is already present. Two entries
            // sharing a name or an address therefore make type initialization fail, and the class
            // then throws TypeInitializationException on every use.
            nameBook.Add(name, this);
            addressBook.Add(address, this);
            all.Add(this);
        }

        // 各モード
        public static readonly Max2Mode SyncMax2 = new Max2Mode("同期FIFO, MAX2", 0x00);
        /// <summary>
        /// After SyncMax2, these fill the table in order, so GetAll returns four modes with Address
        /// 0x00, 0x01, 0x02 and 0x03.
        /// </summary>
        public static readonly Max2Mode AsyncMax2 = new Max2Mode("非同期FIFO, MAX2", 0x01);
        public static readonly Max2Mode AsyncEx1 = new Max2Mode("非同期FIFO, 外部回路1", 0x02);
        public static readonly Max2Mode AsyncEx2 = new Max2Mode("非同期FIFO, 外部回路2", 0x03);
    }

    /// <summary>
    /// Max2レジスタクラス
    /// </summary>
    public class Max2Register
    {
        /// <summary>
        /// アドレス名
        /// </summary>
        private string name;

        /// <summary>
        /// アドレス
        /// </summary>
        private byte address;

        /// <summary>
        /// 名前から逆引き
        /// </summary>
        private static Dictionary<string, Max2Register> nameBook;

        /// <summary>
        /// アドレスから逆引き
        /// </summary>
        private static Dictionary<byte, Max2Register> addressBook;

        /// <summary>
        /// 全てのMax2レジスタのリスト
        /// </summary>
        private static List<Max2Register> all;

        /// <summary>
        /// レジスタ名を返す
        /// </summary>
        /// <returns>レジスタ名</returns>
        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// アドレスを返す
        /// </summary>
        public byte Address
        {
            get { return address; }
        }

        /// <summary>
        /// 全てのMax2レジスタのリストを返す
        /// </summary>
        /// <returns>全てのMax2レジスタのリスト</returns>
        public static List<Max2Register> GetAll()
        {
            // Reading all here makes the runtime run the field initializers first, so the list
            // already holds RegA through RegD.
            return all;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">アドレス名</param>
        /// <param name="address">アドレス</param>
        private Max2Register(string name, byte address)
        {
            this.name = name;
            this.address = address;

            // 辞書とリストを初期化
            if (nameBook == null)
            {
                nameBook = new Dictionary<string, Max2Register>();
                addressBook = new Dictionary<byte, Max2Register>();
                all = new List<Max2Register>();
            }
            // Names and addresses must be unique within this class only, because each class has
            // its own dictionaries.
            nameBook.Add(name, this);
            addressBook.Add(address, this);
            all.Add(this);
        }

        // 各レジスタ
        public static readonly Max2Register RegA = new Max2Register("RegA", 0);
        /// <summary>
        /// These addresses are written in decimal: RegA to RegD take 0 to 3, the same byte values
        /// as the four Max2Mode entries. This is allowed because the tables are separate.
        /// </summary>
        public static readonly Max2Register RegB = new Max2Register("RegB", 1);
        public static readonly Max2Register RegC = new Max2Register("RegC", 2);
        public static readonly Max2Register RegD = new Max2Register("RegD", 3);
    }

    /// <summary>
    /// 2504レジスタクラス
    /// </summary>
    public class Register2504
    {
        /// <summary>
        /// アドレス名
        /// </summary>
        private string name;

        /// <summary>
        /// アドレス
        /// </summary>
        private byte address;

        /// <summary>
        /// 名前から逆引き
        /// </summary>
        private static Dictionary<string, Register2504> nameBook;

        /// <summary>
        /// アドレスから逆引き
        /// </summary>
        private static Dictionary<byte, Register2504> addressBook;

        /// <summary>
        /// 全てのレジスタのリスト
        /// </summary>
        private static List<Register2504> all;

        /// <summary>
        /// アドレス名を返す
        /// </summary>
        /// <returns>アドレス名</returns>
        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// アドレスを返す
        /// </summary>
        public byte Address
        {
            get { return address; }
        }

        /// <summary>
        /// 全てのレジスタのリストを返す
        /// </summary>
        /// <returns>全てのレジスタのリスト</returns>
        public static List<Register2504> GetAll()
        {
            return all;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">アドレス名</param>
        /// <param name="address">アドレス</param>
        private Register2504(string name, byte address)
        {
            this.name = name;
            this.address = address;

            // 辞書とリストを初期化
            if (nameBook == null)
            {
                nameBook = new Dictionary<string, Register2504>();
                addressBook = new Dictionary<byte, Register2504>();
                all = new List<Register2504>();
            }
            nameBook.Add(name, this);
            addressBook.Add(address, this);
            all.Add(this);
        }

        // 各アドレス
        public static readonly Register2504 ChAWrite = new Register2504("CH:A (write)", 0x02);
        /// <summary>
        /// The read and write entries of one channel sit on adjacent addresses, from CH:A (write)
        /// at 0x02 to CH:C (read) at 0x07. Addresses are dictionary keys, so reading and writing
        /// the same channel needs two distinct entries.
        /// </summary>
        public static readonly Register2504 ChARead = new Register2504("CH:A (read)", 0x03);
        public static readonly Register2504 ChBWrite = new Register2504("CH:B (write)", 0x04);
        public static readonly Register2504 ChBRead = new Register2504("CH:B (read)", 0x05);
        public static readonly Register2504 ChCWrite = new Register2504("CH:C (write)", 0x06);
        public static readonly Register2504 ChCRead = new Register2504("CH:C (read)", 0x07);
        /// <summary>
        /// MEASURE through RNG continue the byte sequence from 0x08 to 0x0E. GetAll therefore
        /// returns 13 entries, starting with CH:A (write) at 0x02, and each Address is one more
        /// than the one before.
        /// </summary>
        public static readonly Register2504 MEASURE = new Register2504("MEASURE", 0x08);
        public static readonly Register2504 MAP = new Register2504("MAP", 0x09);
        public static readonly Register2504 BEGIN = new Register2504("BEGIN", 0x0A);
        public static readonly Register2504 END = new Register2504("END", 0x0B);
        public static readonly Register2504 RATE = new Register2504("RATE", 0x0C);
        public static readonly Register2504 LOP = new Register2504("LOP", 0x0D);
        public static readonly Register2504 RNG = new Register2504("RNG", 0x0E);
    }
}
