/*
 * Drives the board over USB with CyUSB, using a command endpoint pair for short control byte
 * sequences and a data endpoint pair for framed packets. Open must succeed before anything else
 * because it fills the endpoint fields, and Initialize then sets port and interface configuration.
 * Framed operations build a packet starting FF 01 02 03 plus an op code, and SendData wraps it in
 * reset, direction and EP2 start/stop commands. Reads follow with ReceiveData, which does the same
 * around EP6 and returns a fixed-size block whose four-byte reply header may sit one byte late.
 * lastSamplingRate and lastLpf are shared so the RATE register always receives their combined
 * code.
 */
using CyUSB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Model.Model2504
{
    public class Model2504 : Io2504Abstract
    {
        //USBデバイス定義
        private CyUSBDevice loopDevice = null;
        /// <summary>
        /// The command pair carries the CMD_* byte sequences, and the data pair carries framed
        /// packets and replies. All four stay null until Open finds a device.
        /// </summary>
        private CyBulkEndPoint commandInEp = null;
        private CyBulkEndPoint commandOutEp = null;
        private CyBulkEndPoint dataInEp = null;
        private CyBulkEndPoint dataOutEp = null;

        //コマンド定義
        public byte CMD_REG_READ = 0x55;
        /// <summary>
        /// The command bytes are public mutable fields, not constants, so a change made by a caller
        /// affects every command this class builds afterwards.
        /// </summary>
        public byte CMD_REG_WRITE = 0x56;
        public byte CMD_MODE_IDLE = 0x5A;
        public byte CMD_PORT_CFG = 0x54;
        public byte CMD_PORT_WRITE = 0x58;
        public byte CMD_IFCONFIG = 0x59;

        /// <summary>
        /// Sent as CMD_PORT_WRITE arguments, RST_1 first and then RST_0, at the start of each
        /// SendData, AsyncSendData and ReceiveData sequence.
        /// </summary>
        public byte RST_1 = 0x04;
        public byte RST_0 = 0x00;

        /// <summary>
        /// Port-write arguments: ReceiveData selects DIR_FX2PC before reading, and SendData selects
        /// DIR_PC2FX before writing.
        /// </summary>
        public byte DIR_FX2PC = 0x00;
        public byte DIR_PC2FX = 0x08;


        /// <summary>
        /// Each START is issued after the reset and direction writes, and its matching STOP is sent
        /// with CMD_MODE_IDLE once the bulk transfer has finished.
        /// </summary>
        public byte CMD_EP6IN_START = 0x50;
        public byte CMD_EP6IN_STOP = 0x51;

        public byte CMD_EP2OUT_START = 0x52;
        public byte CMD_EP2OUT_STOP = 0x53;




        public bool IsOpen { get { return isOpen; } }
        public string DeviceName { get { return deviceName; } }
        private bool isOpen = false;
        private string deviceName = "";


        /// <summary>
        /// Both codes are kept so that changing either the rate or the filter resends the sum of
        /// both to RATE.
        /// </summary>
        SamplingRate lastSamplingRate = SamplingRate.GetDefault();
        LowPassFilter lastLpf = LowPassFilter.GetDefault();



        /// <summary>
        /// Takes the first CyUSB device in the list matching the given vendor and product IDs,
        /// resets it, records its friendly name, and binds the command and data bulk endpoints by
        /// endpoint address.
        /// </summary>
        public override void Open()
        {

            //USBデバイス取得
            USBDeviceList usbDevices = new USBDeviceList(CyConst.DEVICES_CYUSB);   //CyUSBの一覧を取得

            // Get the EZ-USB FX2 or NX2 flashed with the Bulk Loop default firmware...
            loopDevice = usbDevices[0x04B4, 0x1004] as CyUSBDevice;

            // With no match, isOpen stays false, the endpoint fields stay null, and base.Open is
            // skipped, so Setting is not created.
            if (loopDevice == null)     //デバイスが見つからない時
            {
                deviceName = "";
                isOpen = false;
            }
            else
            {

                //とりあえずリセット
                loopDevice.Reset();

                //デバイス情報を取得しデバイス名を作成
                deviceName = loopDevice.FriendlyName;

                //Endpointsを取得
                commandOutEp = loopDevice.EndPointOf(0x01) as CyBulkEndPoint;       //Endpoint1:コマンド書き込み
                commandInEp = loopDevice.EndPointOf(0x81) as CyBulkEndPoint;        //Endpoint1:コマンド読み出し

                //コマンドのタイムアウトは1秒
                commandOutEp.TimeOut = 1000;
                // Timeouts are in milliseconds: 1000 ms for command transfers and 10000 ms for
                // data transfers.
                commandInEp.TimeOut = 1000;

                dataOutEp = loopDevice.EndPointOf(0x02) as CyBulkEndPoint;          //Endpoint2:データ書き込み
                dataInEp = loopDevice.EndPointOf(0x86) as CyBulkEndPoint;           //Endpoint6:データ読み出し

                //データのタイムアウトは10秒
                dataOutEp.TimeOut = 10000;
                dataInEp.TimeOut = 10000;

                //BUSIZEを64×1024×4バイトの決め打ち
                dataOutEp.XferSize = 64 * 1024 * 4;
                // 64 * 1024 * 4 gives a transfer size of 262144 bytes on each data endpoint.
                dataInEp.XferSize = 64 * 1024 * 4;


                isOpen = true;

                // Runs only after the endpoints are configured, so Setting exists exactly when
                // IsOpen is true.
                base.Open();
            }

        }

        
        /// <summary>
        /// Builds the same command-endpoint frame as WriteMax2Register but with the register
        /// address fixed at 0x00, ending in CMD_MODE_IDLE.
        /// </summary>
        public void WriteDebugValue(byte code)
        {
            List<byte> buff = new List<byte>();
            buff.Add(CMD_REG_WRITE);
            buff.Add(0x00);
            buff.Add(code);
            buff.Add(CMD_MODE_IDLE);
            writeCommand(buff, "MAX2レジスタ書き込みコマンド");

        }



        /// <summary>
        /// Releases only the device; isOpen and the endpoint fields keep their values.
        /// </summary>
        public override void Dispose()
        {
            if (loopDevice != null) loopDevice.Dispose();

        }


        /// <summary>
        /// Reset and ReConnect each report success as a bool, and a false from either becomes an
        /// IOException. The endpoint objects from Open are not fetched again.
        /// </summary>
        public void Reset()
        {

            bool isNormal;
            isNormal = loopDevice.Reset();
            if (!isNormal) throw new IOException("EZ-USBのリセットに失敗");

            isNormal = loopDevice.ReConnect();
            if (!isNormal) throw new IOException("EZ-USBのリコネクトに失敗");
        }


        /// <summary>
        /// Sends the whole command in one XferData call on the command OUT endpoint. XferData
        /// writes the byte count actually sent back into bufferLength. A false return and a short
        /// count both throw IOException carrying the given name, so partial commands never pass
        /// silently.
        /// </summary>
        private void writeCommand(List<byte> command, string name)
        {
            //バイト配列に変換する
            byte[] bufferSend = command.ToArray();


            //書き込むバイト数は入力データと同じ（全部書き込まないとエラー）
            int bufferLength = bufferSend.Length;

            bool isNormal = commandOutEp.XferData(ref bufferSend, ref bufferLength);

            //失敗したら失敗情報を送信
            if (!isNormal)
            {
                throw new IOException(name + "に失敗");
            }

            //転送サイズが違うのもエラー
            if (bufferLength != bufferSend.Length)
            {
                throw new IOException(name + "時、転送バイト数が違う。正：" + bufferSend.Length + ", 誤：" + bufferLength);
            }
        }



        /// <summary>
        /// Sets up sync mode and clears MAP to 0. It then sets the write wait to count 0 with no
        /// two-clock pulse (RegA = 0x00) and the read wait to count 5 with a two-clock pulse (RegB
        /// = 0x80 + 5 = 0x85).
        /// </summary>
        public override void Initialize()
        {
            Initialize(Max2Mode.SyncMax2);

            WriteRegister(Register2504.MAP, 0);

            SetWaitOnWriteMemory(false, 0);
            SetWaitOnReadMemory(true, 5);

        }


        /// <summary>
        /// Sends one command sequence: port A/B configuration, idle, a reset pulse (RST_1 then
        /// RST_0), and then CMD_IFCONFIG followed by a mode-dependent byte.
        /// </summary>
        public void Initialize(Max2Mode mode)
        {


            //Initialize開始
            List<byte> sendCommand = new List<byte>();

            sendCommand = new List<byte>();
            sendCommand.Add(CMD_PORT_CFG);	//ポート設定	
            sendCommand.Add(0x03);	//PORTA設定
            sendCommand.Add(0x0C);	//PORTB設定
            sendCommand.Add(CMD_MODE_IDLE);
            sendCommand.Add(CMD_PORT_WRITE);
            sendCommand.Add(RST_1);
            sendCommand.Add(CMD_PORT_WRITE);
            sendCommand.Add(RST_0);


            // SyncMax2 gets one IFCONFIG value, and the three async modes share a second value.
            // Only these four modes append a byte after CMD_IFCONFIG.
            sendCommand.Add(CMD_IFCONFIG);	//フローチャート設定（モードより最優先）
            if (mode == Max2Mode.SyncMax2)
            {
                sendCommand.Add(0b11100011);	//LAX200

            }
            else if (mode == Max2Mode.AsyncMax2)
            {
                sendCommand.Add(0b11101011);	//LAX150_200
            }
            else if (mode == Max2Mode.AsyncEx1)
            {
                //MAX1XのLAX150_200
                sendCommand.Add(0b11101011);	//asyncのmax-2及び拡張モードで使用		
            }
            else if (mode == Max2Mode.AsyncEx2)
            {
                //MAX1XのLAX150_200
                sendCommand.Add(0b11101011);	//asyncのmax-2及び拡張モードで使用		
            }
            writeCommand(sendCommand, "初期化コマンド");

        }


        /// <summary>
        /// Every bulk write to the data OUT endpoint happens here. The reset pulse and PC-to-device
        /// direction are written first, EP2 OUT is started, the whole array is sent, and EP2 OUT is
        /// stopped with an idle command. Any failed command or short transfer throws IOException
        /// before later steps run.
        /// </summary>
        public void SendData(byte[] data)
        {

            //Initialize開始
            List<byte> sendCommand = new List<byte>();

            sendCommand.Add(CMD_PORT_WRITE);
            sendCommand.Add(RST_1);
            sendCommand.Add(CMD_PORT_WRITE);
            sendCommand.Add(RST_0);

            sendCommand.Add(CMD_PORT_WRITE);
            sendCommand.Add(DIR_PC2FX);

            sendCommand.Add(CMD_EP2OUT_START);


            writeCommand(sendCommand, "SendData開始コマンド");


            int length = data.Length;

            //転送受:出力では出力データのサイズ
            bool isNormal;
            // XferData replaces length with the byte count actually sent, so any value other than
            // data.Length means a partial transfer.
            isNormal = dataOutEp.XferData(ref data, ref length);
            if (!isNormal)
            {
                throw new IOException("データ転送に失敗");
            }
            if (length != data.Length)
            {
                throw new IOException("データ転送時、転送バイト数が違う。正：" + data.Length + ", 誤：" + length);

            }


            //おまじない待ち
            if (data.Length < 512)
            {
                Thread.Sleep(1);

            }
            else
            {
                Thread.Sleep(1);
            }

            sendCommand = new List<byte>();
            sendCommand.Add(CMD_EP2OUT_STOP);
            sendCommand.Add(CMD_MODE_IDLE);

            writeCommand(sendCommand, "SendData終了コマンド");



        }


        /// <summary>
        /// MAX2 registers go over the command endpoint as REG_WRITE, address, value, IDLE, unlike
        /// WriteRegister, which sends a framed packet on the data path.
        /// </summary>
        public void WriteMax2Register(Max2Register reg, byte value)
        {

            //レジスタ書き込み開始
            List<byte> sendCommand = new List<byte>();

            sendCommand.Add(CMD_REG_WRITE);
            sendCommand.Add(reg.Address);
            sendCommand.Add(value);
            sendCommand.Add(CMD_MODE_IDLE);

            writeCommand(sendCommand, "レジスタ書き込みコマンド");




        }
        /// <summary>
        /// Sends REG_READ plus the address, reads exactly one reply byte from the command IN
        /// endpoint, then sends CMD_MODE_IDLE before returning that byte.
        /// </summary>
        public byte ReadMax2Register(Max2Register reg)
        {

            List<byte> sendCommand = new List<byte>();

            sendCommand.Add(CMD_REG_READ);
            sendCommand.Add(reg.Address);

            writeCommand(sendCommand, "レジスタ読み込みコマンド");


            //読み込みは絶対1バイト
            int length = 1;
            byte[] bufferReceive = new byte[length];

            bool isNormal = commandInEp.XferData(ref bufferReceive, ref length);
            if (!isNormal)
            {
                throw new IOException("レジスタ読み出しに失敗");
            }
            if (length != bufferReceive.Length)
            {
                throw new IOException("レジスタ時、受信バイト数が違う。正：" + bufferReceive.Length + ", 誤：" + length);
            }


            // The idle command follows only a successful one-byte reply; either exception above
            // returns before it.
            sendCommand = new List<byte>();
            sendCommand.Add(CMD_MODE_IDLE);
            writeCommand(sendCommand, "レジスタ読み込み後の後処理コマンド");

            return bufferReceive[0];

        }


        /// <summary>
        /// Builds length copies of value and writes them to each selected memory: SG to ChCWrite, A
        /// to ChAWrite, B to ChBWrite. MAP is set to 0x00 before each write. For example, length 4
        /// with isA and isB sends two separate 4-value frames.
        /// </summary>
        public void ClearMemory(byte firstMap, int length, short value, bool isSg, bool isA, bool isB)
        {
            //list配列生成
            short[] buffer = new short[length];
            for (int i = 0; i < length; i++) buffer[i] = value;


            if (isSg)
            {

                //SGメモリの消去!!
                WriteRegister(Register2504.MAP, 0x00);
                WriteMemory(Register2504.ChCWrite, buffer);
            }


            if (isA)
            {

                //Aメモリの消去!!
                WriteRegister(Register2504.MAP, 0x00);
                WriteMemory(Register2504.ChAWrite, buffer);

            }


            if (isB)
            {
                //Bメモリの消去!!
                WriteRegister(Register2504.MAP, 0x00);
                WriteMemory(Register2504.ChBWrite, buffer);
            }

        }

        /// <summary>
        /// Stores the new rate, then sends the rate code plus the last filter code, so the filter
        /// setting is preserved in RATE.
        /// </summary>
        public void WriteSamplingRate(SamplingRate samplingRate)
        {
            lastSamplingRate = samplingRate;
            ushort rateCode = lastSamplingRate.Code;
            // The two codes are added as ushort, so the combined RATE value depends on the two
            // sets of codes not overlapping.
            rateCode += lastLpf.Code;

            WriteRegister(Register2504.RATE, rateCode);
        }



        public void WriteLpf(LowPassFilter lpf)
        {
            lastLpf = lpf;
            ushort rateCode = lastSamplingRate.Code;
            rateCode += lastLpf.Code;

            WriteRegister(Register2504.RATE, rateCode);
        }

        /// <summary>
        /// Sends the 9-byte frame FF 01 02 03 02, address, low byte, high byte, FF. For example,
        /// value 0x1234 gives datA 0x34 and datB 0x12.
        /// </summary>
        public override void WriteRegister(Register2504 reg, ushort value)
        {
            //IdleデータをHeaderとして保存
            byte datA = (byte)value;
            byte datB = (byte)(value >> 8);

            int length = 9;
            byte[] sendDatas = new byte[length];

            sendDatas[0] = 0xFF;
            sendDatas[1] = 1;
            sendDatas[2] = 2;
            sendDatas[3] = 3;
            sendDatas[4] = 0x02;

            sendDatas[5] = reg.Address;
            sendDatas[6] = datA;
            sendDatas[7] = datB;

            sendDatas[8] = 0xFF;
            SendData(sendDatas);

            // Setting is updated only after SendData returns, so a thrown IOException leaves
            // Setting unchanged.
            base.WriteRegister(reg, value);
        }


        /// <summary>
        /// Each bulk read from the data IN endpoint happens here. It resets the endpoint, sends a
        /// reset pulse, selects device-to-PC direction and starts EP6 IN. After a 1 ms wait it
        /// reads exactly receiveLength bytes, then stops EP6 and idles.
        /// </summary>
        public byte[] ReceiveData(int receiveLength)
        {
            dataInEp.Reset();

            //受信バイト配置
            byte[] receiveBuff = new byte[receiveLength];



            //受信するバイト数
            int length = receiveLength;



            #region 受信前の設定
            //転送開始
            List<byte> readCommand = new List<byte>();

            readCommand.Add(CMD_PORT_WRITE);
            readCommand.Add(RST_1);
            readCommand.Add(CMD_PORT_WRITE);
            readCommand.Add(RST_0);

            readCommand.Add(CMD_PORT_WRITE);
            readCommand.Add(DIR_FX2PC);

            readCommand.Add(CMD_EP6IN_START);

            //コマンド発行
            writeCommand(readCommand, "ReciveData開始コマンド");
            #endregion

            //読み込んでみる
            System.Threading.Thread.Sleep(1);

            // Blocks up to the 10-second data timeout; on return, length holds the number of bytes
            // received.
            bool isNormal = dataInEp.XferData(ref receiveBuff, ref length);


            //失敗したら失敗情報を送信
            if (!isNormal)
            {


                // Only the cancelled status gets its own text. Any other status leaves error
                // empty, and the message still reports the returned length and BytesWritten.
                uint code = dataInEp.NtStatus;
                string error = "";

                const uint STATUS_CANCELLED = 0xC0000120u;
                if (code == STATUS_CANCELLED) error = "I/O要求が取り消されました。";


                uint written = dataInEp.BytesWritten;

                throw new IOException("データ受信に失敗。" + error + "\n" + "length：=" + length + ", written=" + written);
            }


            //転送サイズが違う場合のエラー
            if (length != receiveBuff.Length)
            {
                throw new IOException("データ受信時、受信バイト数が違う。正：" + receiveBuff.Length + ", 誤：" + length);
            }


            #region 読み込み後の設定
            //転送終了
            readCommand = new List<byte>();

            // Stop and idle are sent only after a full-length read, since both checks above throw
            // first.
            readCommand.Add(CMD_EP6IN_STOP);
            readCommand.Add(CMD_MODE_IDLE);

            writeCommand(readCommand, "SendData終了コマンド");
            #endregion


            return receiveBuff;

        }


        /// <summary>
        /// Packs address, strobe and direction into one byte: +0x10 for strobeH and +0x20 when not
        /// PC-to-device. For example, address 3 with strobeH true and dirIsPc2Model3108 false gives
        /// 0x33. The bits stay distinct only while address is below 0x10.
        /// </summary>
        public void DebugOut(ushort dataBus, byte address, bool strobeH, bool dirIsPc2Model3108)
        {
            byte datA = (byte)dataBus;
            byte datB = (byte)(dataBus >> 8);

            int addValue = address;
            if (strobeH) addValue += 0x10;

            if (!dirIsPc2Model3108) addValue += 0x20;


            int length = 9;
            byte[] sendDatas = new byte[length];

            sendDatas[0] = 0xFF;
            sendDatas[1] = 1;
            sendDatas[2] = 2;
            sendDatas[3] = 3;
            sendDatas[4] = 0x07;

            sendDatas[5] = (byte)addValue;
            sendDatas[6] = datA;
            sendDatas[7] = datB;

            sendDatas[8] = 0xFF;
            SendData(sendDatas);

        }

        /// <summary>
        /// Frame: header FF 01 02 03, op code 0x09, each unit's bytes in list order, then FF FF. An
        /// empty list still sends the header, code and trailer.
        /// </summary>
        public void DebugBurstOut(List<DebugOutUnit> dataList)
        {
            // このDebugBurstOutはpc⇒3108にまとめて転送プロトコル
            List<byte> buff = new List<byte>();
            //Header
            buff.Add(0xFF);
            buff.Add(1);
            buff.Add(2);
            buff.Add(3);

            //コード
            buff.Add(0x09);

            for (int i = 0; i < dataList.Count; i++)
            {
                buff.AddRange(dataList[i].GetBytes());
            }

            //プロトコル完了
            buff.Add(0xFF);
            buff.Add(0xFF);

            SendData(buff.ToArray());


        }


        /// <summary>
        /// Sends the 7-byte frame FF 01 02 03 04, address, FF, then reads a 512-byte reply. The
        /// reply header is expected as FE FD FC FB, followed by the value low byte first.
        /// </summary>
        public override ushort ReadRegister(Register2504 reg)
        {
            //レジスタ読み込み開始

            int outLength = 7;
            byte[] sendCommand = new byte[outLength];


            sendCommand[0] = 0xFF;
            sendCommand[1] = 0x01;
            sendCommand[2] = 0x02;
            sendCommand[3] = 0x03;
            sendCommand[4] = 0x04;
            sendCommand[5] = reg.Address;
            sendCommand[6] = 0xFF;



            SendData(sendCommand);

            byte[] rel = ReceiveData(512);

            // The header may start at byte 0 or byte 1 of the reply; any other position throws.
            int shift = 0;
            if (rel[0] == 0xFE) shift = 0;
            else if (rel[1] == 0xFE) shift = 1;
            else throw new Exception("HEADER1の値が違う");


            if (rel[shift + 1] != 0xFD) throw new Exception("HEADER2の値が違う");
            if (rel[shift + 2] != 0xFC) throw new Exception("HEADER3の値が違う");
            if (rel[shift + 3] != 0xFB) throw new Exception("HEADER4の値が違う");


            int i0 = shift + 4;
            // With rel = FE FD FC FB 34 12, shift is 0, i0 is 4, and the result is (0x12 << 8) |
            // 0x34 = 0x1234.
            return (ushort)((rel[i0 + 1] << 8) | rel[i0]);
        }

        /// <summary>
        /// Sends only the EP6 IN stop and idle pair, the same commands ReceiveData sends after a
        /// read.
        /// </summary>
        public void DebugEp6In()
        {
            List<byte> buff = new List<byte>();
            buff.Add(CMD_EP6IN_STOP);
            buff.Add(CMD_MODE_IDLE);
            writeCommand(buff, "SendData終了コマンド");
        }


        /// <summary>
        /// Runs SendData's start and stop command sequences with no bulk transfer between them;
        /// data is not sent.
        /// </summary>
        public void AsyncSendData(byte[] data)
        {

            //Initialize開始
            List<byte> sendCommand = new List<byte>();

            sendCommand.Add(CMD_PORT_WRITE);
            sendCommand.Add(RST_1);
            sendCommand.Add(CMD_PORT_WRITE);
            sendCommand.Add(RST_0);

            sendCommand.Add(CMD_PORT_WRITE);
            sendCommand.Add(DIR_PC2FX);

            sendCommand.Add(CMD_EP2OUT_START);


            writeCommand(sendCommand, "SendData開始コマンド");


            sendCommand = new List<byte>();
            sendCommand.Add(CMD_EP2OUT_STOP);
            sendCommand.Add(CMD_MODE_IDLE);

            writeCommand(sendCommand, "SendData終了コマンド");



        }

        /// <summary>
        /// Sends FF 01 02 03 08, three zero bytes and FF, then reads 512 bytes whose header is FF
        /// FE FD FC, starting at byte 0 or 1.
        /// </summary>
        public ushort DebugIn()
        {
            int outLength = 9;
            byte[] sendCommand = new byte[outLength];

            //IdleデータをHeaderとして保存
            sendCommand[0] = 0xFF;
            sendCommand[1] = 0x01;
            sendCommand[2] = 0x02;
            sendCommand[3] = 0x03;
            sendCommand[4] = 0x08;

            sendCommand[8] = 0xFF;

            SendData(sendCommand);

            byte[] rel = ReceiveData(512);

            int shift = 0;
            if (rel[0] == 0xFF) shift = 0;
            else if (rel[1] == 0xFF) shift = 1;
            else throw new Exception("HEADER1の値が違う");


            if (rel[shift + 1] != 0xFE) throw new Exception("HEADER2の値が違う");
            if (rel[shift + 2] != 0xFD) throw new Exception("HEADER3の値が違う");
            if (rel[shift + 3] != 0xFC) throw new Exception("HEADER4の値が違う");


            //1つ飛ばしみたい
            int i0 = shift + 5;

            byte datA = rel[i0];
            byte datB = rel[i0 + 1];

            // One byte after the header is skipped, so the value sits at shift + 5, low byte
            // first. For example, bytes 34 12 there give 0x1234.
            return (ushort)(datB * 256 + datA);
        }




        /// <summary>
        /// Frame: FF 01 02 03 03, reg.Address, a 3-byte length, each short as two bytes, and 100
        /// trailing FF bytes. For example, 3 values give length bytes 03 00 00 and a frame of 9 + 6
        /// + 100 = 115 bytes.
        /// </summary>
        public void WriteMemory(Register2504 reg, short[] sendData)
        {
            List<byte> buff = new List<byte>();

            //Header
            buff.Add(0xFF);
            buff.Add(1);
            buff.Add(2);
            buff.Add(3);

            //コード
            buff.Add(0x03);

            //最初の番地
            buff.Add(reg.Address);

            //長さ
            buff.Add((byte)(sendData.Length));
            // The length counts shorts, not bytes, least significant byte first. Only the low 24
            // bits are sent.
            buff.Add((byte)(sendData.Length >> 8));
            buff.Add((byte)(sendData.Length >> 16));



            //データ
            for (int i = 0; i < sendData.Length; i++)
            {
                // BitConverter uses the machine's byte order, so on little-endian hosts the low
                // byte goes first.
                byte[] data = BitConverter.GetBytes(sendData[i]);
                buff.Add(data[0]);
                buff.Add(data[1]);
            }



            //プロトコル完了
            //New200MSで 212PCの転送に成功
            for (int i = 0; i < 100; i++)
            {
                // The trailer is 100 bytes of 0xFF sent after the data in the same transfer.
                buff.Add(0xFF);
            }




            SendData(buff.ToArray());


        }



        /// <summary>
        /// countUp is masked to 7 bits and bit 7 carries the pulse flag. For example, countUp 200
        /// gives 200 &amp; 0x7F = 72, and adding the flag gives 72 + 0x80 = 200.
        /// </summary>
        public void SetWaitOnReadMemory(bool pulseWidth2Clock, int countUp)
        {
            int regValue = 0;
            regValue = countUp & 0x7F;
            if (pulseWidth2Clock) regValue += 0x80;

            WriteMax2Register(Max2Register.RegB, (byte)regValue);

        }

        /// <summary>
        /// Receives the block size ReadMemory would use, without sending a request or checking the
        /// header, and returns the raw bytes.
        /// </summary>
        public byte[] ReadMemoryNoCheck(Register2504 reg, int readLength)
        {
            // For example, readLength 254 needs 508 data bytes plus header: (508 + 3) / 512 = 0,
            // so 512 bytes. readLength 300 gives (600 + 3) / 512 = 1, so 1024 bytes.
            int length = 512 * (((readLength * 2 + 3) / 512) + 1);    //ヘッダ4バイト込みで512バイト単位に切り上げ
            return ReceiveData(length);

        }


        /// <summary>
        /// Sends FF 01 02 03 06, reg.Address, the byte count readLength * 2 in 3 bytes low first,
        /// and FF. It then reads a 512-multiple block and decodes readLength shorts after a FC FD
        /// FE FF header.
        /// </summary>
        public List<short> ReadMemory(Register2504 reg,int readLength)
        {
            int outLength = 10;
            byte[] sendCommand = new byte[outLength];


            sendCommand[0] = 0xFF;
            sendCommand[1] = 0x01;
            sendCommand[2] = 0x02;
            sendCommand[3] = 0x03;
            sendCommand[4] = 0x06;

            sendCommand[5] = reg.Address;

            sendCommand[6] = (byte)((readLength * 2) >> 0);
            sendCommand[7] = (byte)((readLength * 2) >> 8);
            sendCommand[8] = (byte)((readLength * 2) >> 16);


            sendCommand[9] = 0xFF;



            SendData(sendCommand);

            // A 1 ms pause between the request frame and the start of the read.
            System.Threading.Thread.Sleep(1);

            int length = 512 * (((readLength * 2 + 3) / 512) + 1);    //ヘッダ4バイト込みで512バイト単位に切り上げ
            byte[] relDataFull = ReceiveData(length);

            // As in ReadRegister, the header may begin at byte 0 or byte 1; any other position
            // throws.
            int shift = 0;
            if (relDataFull[0] == 0xFC) shift = 0;
            else if (relDataFull[1] == 0xFC) shift = 1;
            else throw new Exception("HEADER1の値が違う");


            if (relDataFull[shift + 1] != 0xFD) throw new Exception("HEADER2の値が違う");
            if (relDataFull[shift + 2] != 0xFE) throw new Exception("HEADER3の値が違う");
            if (relDataFull[shift + 3] != 0xFF) throw new Exception("HEADER4の値が違う");

            int i0 = shift + 4;

            List<short> relData = new List<short>();


            for (int i = 0; i < readLength; i++)
            {
                // Each value is two bytes read by BitConverter in machine order, starting right
                // after the four header bytes.
                relData.Add(BitConverter.ToInt16(relDataFull, i0 + i * 2));
            }

            return relData;

        }


        /// <summary>
        /// Same encoding as SetWaitOnReadMemory, but written to RegA; for example, pulse false with
        /// countUp 0 gives 0x00.
        /// </summary>
        public void SetWaitOnWriteMemory(bool pulseWidth2Clock, int countUp)
        {
            int regValue = 0;
            regValue = countUp & 0x7F;
            if (pulseWidth2Clock) regValue += 0x80;


            WriteMax2Register(Max2Register.RegA, (byte)regValue);

        }


        /// <summary>
        /// firstAddress is not sent; the frame always uses reg.Address as its start.
        /// </summary>
        public override void WriteMemory(Register2504 reg, byte firstAddress, short[] values)
        {
            //なんか不要な引数があるみたいなんでショートカット的に
            WriteMemory(reg, values);
        }

        /// <summary>
        /// firstAddress, is2Sub and is14bit do not affect the request; only reg and length are
        /// used.
        /// </summary>
        public override short[] ReadMemory(Register2504 reg, byte firstAddress, int length, bool is2Sub, bool is14bit)
        {
            //なんか不要な引数があるみたいなんでショートカット的に
            //firstAddressは0で良いみたいです。
            //関数内部でそうなってます。
            List<short> ret = ReadMemory(reg, length);

            return ret.ToArray();
        }

        /// <summary>
        /// Sends sendData exactly as given, inside SendData's start and stop commands, with no
        /// header or trailer added.
        /// </summary>
        public void WriteMemoryNoCheck(byte[] sendData)
        {
            SendData(sendData);
        }

        /// <summary>
        /// Uses the same 0x06 read request with address 0 and byte count readLength * 2. It decodes
        /// channel A's readLength shorts followed directly by channel B's readLength shorts from
        /// one reply.
        /// </summary>
        public override void ReadAbMemory(int readLength, out List<short> receiveDataA, out List<short> receiveDataB)
        {
            int outLength = 10;
            byte[] sendCommand = new byte[outLength];


            sendCommand[0] = 0xFF;
            sendCommand[1] = 0x01;
            sendCommand[2] = 0x02;
            sendCommand[3] = 0x03;
            sendCommand[4] = 0x06;

            sendCommand[5] = 0;

            sendCommand[6] = (byte)((readLength * 2) >> 0);
            sendCommand[7] = (byte)((readLength * 2) >> 8);
            sendCommand[8] = (byte)((readLength * 2) >> 16);

            sendCommand[9] = 0xFF;



            SendData(sendCommand);

            // Reads readLength * 4 bytes rounded to 512-byte units; for example, readLength 100
            // gives 400 / 512 = 0, so 512 bytes, enough for the 4 header bytes plus 400 data
            // bytes.
            int length = 512 * ((readLength * 2 * 2 / 512) + 1);
            byte[] relDataFull = ReceiveData(length);


            int shift = 0;
            if (relDataFull[0] == 0xFC) shift = 0;
            else if (relDataFull[1] == 0xFC) shift = 1;
            else throw new Exception("HEADER1の値が違う");


            if (relDataFull[shift + 1] != 0xFD) throw new Exception("HEADER2の値が違う");
            if (relDataFull[shift + 2] != 0xFE) throw new Exception("HEADER3の値が違う");
            if (relDataFull[shift + 3] != 0xFF) throw new Exception("HEADER4の値が違う");




            int i0 = shift + 4;

            // Writes the raw first sample of each channel, byte by byte and as Int16, to
            // MyDebug.AdValue.
            MyDebug.AdValue.WriteLine("CHA AD入力　data0:" + relDataFull[i0].ToString());
            MyDebug.AdValue.WriteLine("CHA AD入力　data1:" + relDataFull[i0 + 1].ToString());
            MyDebug.AdValue.WriteLine("CHA AD入力　data01:" + BitConverter.ToInt16(relDataFull, i0).ToString());

            MyDebug.AdValue.WriteLine("CHB AD入力　data0:" + relDataFull[i0 + readLength * 2].ToString());
            MyDebug.AdValue.WriteLine("CHB AD入力　data1:" + relDataFull[i0 + readLength * 2 + 1].ToString());
            MyDebug.AdValue.WriteLine("CHB AD入力　data01:" + BitConverter.ToInt16(relDataFull, i0 + readLength * 2).ToString());


            List<short> relDataA = new List<short>();
            for (int i = 0; i < readLength; i++)
            {
                relDataA.Add(BitConverter.ToInt16(relDataFull, i0 + i * 2));
            }


            List<short> relDataB = new List<short>();
            for (int i = 0; i < readLength; i++)
            {
                // Channel B starts readLength * 2 bytes after channel A; for example, with shift 0
                // and readLength 100, B's first value is at byte 204.
                relDataB.Add(BitConverter.ToInt16(relDataFull, i0 + readLength * 2 + i * 2));
            }

            List<short> relData = new List<short>();
            for (int i = 0; i < readLength* 2; i++)
            {
                relData.Add(BitConverter.ToInt16(relDataFull, i0 + i * 2));
            }

            receiveDataA = relDataA;
            receiveDataB = relDataB;

        }
    }




}
