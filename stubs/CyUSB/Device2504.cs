// A stand-in for the 2504 device behind CyUSB.dll, written from the frames Model2504.cs writes and
// the replies it parses. It keeps the Max2 registers, the 2504 registers and the A, B, C memories;
// a measurement with the inputs on records the SG output (C) into A and B, like a loopback cable.
using System;

namespace CyUSB
{
    internal class Device2504
    {
        private const int MemoryLength = 256 * 2048;                // BEGIN/END の 256 番地 × 2048
        private readonly byte[] max2 = new byte[256];
        private readonly ushort[] registers = new ushort[256];
        private readonly short[][] memory = { new short[MemoryLength], new short[MemoryLength], new short[MemoryLength] };   // A, B, C
        private byte[] commandReply;                                // EP1 IN
        private byte[] dataReply;                                   // EP6 IN

        internal bool Receive(byte endPoint, byte[] buffer, int length)
        {
            return endPoint == 0x01 ? Command(buffer, length) : Data(buffer);
        }

        internal bool Send(byte endPoint, byte[] buffer, ref int length)
        {
            byte[] reply = endPoint == 0x81 ? commandReply : dataReply;
            if (reply == null) { length = 0; return false; }        // 返すものが無ければタイムアウト
            length = Math.Min(length, reply.Length);
            Array.Copy(reply, buffer, length);
            if (endPoint == 0x81) commandReply = null; else dataReply = null;
            return true;
        }

        // EP1: コマンドバイト列
        private bool Command(byte[] c, int length)
        {
            for (int i = 0; i < length; i++)
            {
                switch (c[i])
                {
                    case 0x55: commandReply = new[] { max2[c[++i]] }; break;      // REG_READ addr
                    case 0x56: max2[c[i + 1]] = c[i + 2]; i += 2; break;          // REG_WRITE addr value
                    case 0x54: i += 2; break;                                     // PORT_CFG a b
                    case 0x58: case 0x59: i++; break;                             // PORT_WRITE x, IFCONFIG x
                    case 0x50: case 0x51: case 0x52: case 0x53: case 0x5A: break; // EP6IN/EP2OUT START/STOP, MODE_IDLE
                    default: return false;
                }
            }
            return true;
        }

        // EP2: FF 01 02 03 コード 番地 ...
        private bool Data(byte[] f)
        {
            if (f[0] != 0xFF || f[1] != 1 || f[2] != 2 || f[3] != 3) return false;
            byte address = f[5];
            switch (f[4])
            {
                case 0x02:                                                  // レジスタ書き込み: 下位, 上位
                    WriteRegister(address, (ushort)(f[6] | f[7] << 8));
                    return true;
                case 0x04:                                                  // レジスタ読み出し
                    dataReply = Reply(2, 0xFE, 0xFD, 0xFC, 0xFB);
                    dataReply[4] = (byte)registers[address];
                    dataReply[5] = (byte)(registers[address] >> 8);
                    return true;
                case 0x03:                                                  // メモリ書き込み: 語数, データ
                    Buffer.BlockCopy(f, 9, memory[(address - 2) / 2], 0, Count(f) * 2);
                    return true;
                case 0x06:                                                  // メモリ読み出し: バイト数 (番地0はAとB)
                    int count = Count(f);
                    dataReply = Reply(address == 0 ? 2 * count : count, 0xFC, 0xFD, 0xFE, 0xFF);
                    if (address != 0) Buffer.BlockCopy(memory[(address - 3) / 2], 0, dataReply, 4, count);
                    else
                    {
                        Buffer.BlockCopy(memory[0], 0, dataReply, 4, count);
                        Buffer.BlockCopy(memory[1], 0, dataReply, 4 + count, count);
                    }
                    return true;
                default:
                    return false;
            }
        }

        // 6番目から3バイトの長さ
        private static int Count(byte[] f) { return f[6] | f[7] << 8 | f[8] << 16; }

        // ヘッダ4バイト + データを512バイト単位のパケットで返す
        private static byte[] Reply(int dataLength, params byte[] header)
        {
            byte[] reply = new byte[512 * ((4 + dataLength + 511) / 512)];
            header.CopyTo(reply, 0);
            return reply;
        }

        private void WriteRegister(byte address, ushort value)
        {
            if (address == 0x08)                                        // MEASURE: 0x01 SG出力, 0x02 A入力, 0x04 B入力, 0x80 ループ
            {
                short[] input = (value & 0x01) != 0 ? memory[2] : new short[MemoryLength];
                if ((value & 0x02) != 0) input.CopyTo(memory[0], 0);
                if ((value & 0x04) != 0) input.CopyTo(memory[1], 0);
                if ((value & 0x80) == 0) value &= 0xFFF8;               // ループでなければ測定はすぐ終わる
            }
            registers[address] = value;
        }
    }
}
