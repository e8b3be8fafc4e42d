// 004_Logic の呼び出し側の例: 装置を開き、既定のTSPでG測定を1回行い、結果ファイルを保存する。
// 使い方: MeasureG.exe [Offline|Model2504]
using System;
using System.IO;
using Logic;
using Model;

namespace MeasureG
{
    class Program
    {
        /// <summary>
        /// Prints both special and general messages to the console.
        /// </summary>
        class ConsoleReceiver : MessageTransfer.IReceiveMessage
        {
            public void ReceiveSpecialMessage(string message, string title) { Console.WriteLine(title + ": " + message); }

            public void ReceiveGeneralMessage(string message, bool isMainMessage) { Console.WriteLine(message); }
        }

        static void Main(string[] args)
        {
            // Registered first so that any message sent through MessageTransfer later is printed.
            MessageTransfer.RegistReceiver(new ConsoleReceiver());
            string device = args.Length > 0 ? args[0] : "Offline";
            // With no argument the device is Offline. A name that is not an IoDeviceType member
            // makes Enum.Parse throw.
            ConstValues.IoDevice = (ConstValues.IoDeviceType)Enum.Parse(typeof(ConstValues.IoDeviceType), device);

            // Opens the device, initializes, then runs one G measurement, in that order.
            GuiInterface.OpenIoDevice();
            GuiInterface.Initialize();
            GuiInterface.MeasSetG.Measure();

            // Without arguments the result is saved as G_Offline.csv.
            MeasResultFile file = new MeasResultFile("G_" + device + ".csv", GuiInterface.MeasSetG);
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(file.Directory);
            file.Save(false);
            Console.WriteLine("保存: " + file.FileFullPath);
            App2504.Dispose();
        }
    }
}
