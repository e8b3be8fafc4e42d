/*
 * Holds one 16-bit value with a target address and turns it into a byte stream of repeated
 * three-byte records. The value is kept as separate low and high bytes through UnsignedData.
 * GetBytes always emits the data records first, then the records with the offset address, then the
 * plain-address records.
 */
using System.Collections.Generic;
using System.Linq;

namespace Model.Model2504
{
    /// <summary>
    /// 状態フラグまでも送信するデータ１単位のクラス
    /// </summary>
    public class DebugOutUnit
    {
        /// <summary>
        /// 符号なしのデータ形式で取扱う
        /// </summary>
        public ushort UnsignedData
        {
            // Rebuilds the value by shifting the high byte left eight bits and ORing in the low
            // byte; low 0x34 and high 0x12 give 0x1234.
            get
            {
                return (ushort)((this.high << 8) | this.low);
            }
            set
            {
                // Splits the value low byte first: 0x1234 stores low 0x34 and high 0x12, and the
                // masks keep each part within one byte.
                this.low = (byte)(value & 0xFF);
                this.high = (byte)(value >> 8 & 0xFF);
            }
        }
        private byte low = 0x00;
        private byte high = 0x00;

        public byte Address { get; set; }

        /// <summary>
        /// データ部分を送信する数
        /// </summary>
        public int DataCount { get; set; } = 2;

        /// <summary>
        /// 送信するストローブ数
        /// </summary>
        public int StrobeHCount { get; set; } = 2;
        public int StrobeLCount { get; set; } = 2;

        /// <summary>
        /// 符号なしで作成
        /// </summary>
        /// <param name="uData"></param>
        /// <param name="address"></param>
        public DebugOutUnit(ushort uData, byte address)
        {
            this.UnsignedData = uData;
            this.Address = address;
        }

        /// <summary>
        /// A count of zero or less makes the matching loop in GetBytes emit nothing for that
        /// section.
        /// </summary>
        public DebugOutUnit(ushort uData, byte address, int dataCount, int strobeHCount, int strobeLCount)
        {
            this.UnsignedData = uData;
            this.Address = address;
            this.DataCount = dataCount;
            this.StrobeHCount = strobeHCount;
            this.StrobeLCount = strobeLCount;
        }

        /// <summary>
        /// このインスタンスの構成から送信バイト配列を生成する。
        /// </summary>
        /// <returns>送信バイト配列</returns>
        public byte[] GetBytes()
        {
            // Each record is address, low byte, high byte, so the array length is 3 × (DataCount +
            // StrobeHCount + StrobeLCount); the defaults of 2 each give 18 bytes.
            var buff = new List<byte>();
            // データ
            for (int i = 0; i < this.DataCount; i++)
            {
                buff.Add(Address);
                buff.Add(this.low);
                buff.Add(this.high);
            }
            // ストローブH（アドレス＋0x10）
            for (int i = 0; i < this.StrobeHCount; i++)
            {
                // The int sum is cast to byte outside a checked context, so it wraps: address 0xF5
                // becomes 0x05.
                var aDelay = (byte)(Address + 0x10);
                buff.Add(aDelay);
                buff.Add(this.low);
                buff.Add(this.high);
            }
            // ストローブL（アドレスそのまま）
            for (int i = 0; i < this.StrobeLCount; i++)
            {
                buff.Add(Address);
                buff.Add(this.low);
                buff.Add(this.high);
            }

            return buff.ToArray();
        }



    }
}
