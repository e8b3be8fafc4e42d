// A stand-in for the Cypress CyUSB.dll: only the members Model2504.cs calls (USBDeviceList, CyConst,
// CyUSBDevice, CyBulkEndPoint), written from those calls. The one device it lists is the 2504
// stand-in of Device2504.cs.
namespace CyUSB
{
    public static class CyConst
    {
        public const byte DEVICES_CYUSB = 1;
    }

    public class USBDeviceList
    {
        private readonly CyUSBDevice device = new CyUSBDevice();

        public USBDeviceList(byte deviceMask) { }

        /// <summary>VID 0x04B4 / PID 0x1004 の装置が1台つながっている</summary>
        public CyUSBDevice this[int vendorId, int productId]
        {
            get { return vendorId == 0x04B4 && productId == 0x1004 ? device : null; }
        }
    }

    public class CyUSBDevice
    {
        private readonly Device2504 device = new Device2504();

        public string FriendlyName { get { return "2504 (CyUSB stand-in)"; } }

        public bool Reset() { return true; }

        public bool ReConnect() { return true; }

        public CyBulkEndPoint EndPointOf(byte address) { return new CyBulkEndPoint(device, address); }

        public void Dispose() { }
    }

    public class CyBulkEndPoint
    {
        private readonly Device2504 device;
        private readonly byte address;

        internal CyBulkEndPoint(Device2504 device, byte address)
        {
            this.device = device;
            this.address = address;
        }

        public int TimeOut { get; set; }
        public int XferSize { get; set; }
        public uint NtStatus { get; private set; }
        public uint BytesWritten { get; private set; }

        public bool Reset() { return true; }

        /// <summary>OUT (0x01, 0x02) は装置へ書き込み、IN (0x81, 0x86) は装置の返信を読み出す</summary>
        public bool XferData(ref byte[] buffer, ref int length)
        {
            bool isNormal = (address & 0x80) == 0 ? device.Receive(address, buffer, length) : device.Send(address, buffer, ref length);
            BytesWritten = isNormal ? (uint)length : 0;
            return isNormal;
        }
    }
}
