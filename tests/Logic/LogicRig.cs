/*
 * Holds the shared fixture for the Logic tests. A LogicRig instance is registered as the message
 * receiver and appends each message it receives to one static list. Static helpers select and open
 * the IO device, copy the shipped TSP files, and build the small TSP and the expected low-pass
 * magnitude.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Logic;
using Logic.Tsp;
using Model;

namespace Tests.Logic
{
    // 004_Logic のテスト共通: メッセージの受け手、装置の選択、小さいTSP (4096点, 48kHz)
    internal class LogicRig : MessageTransfer.IReceiveMessage
    {
        /// <summary>
        /// The list is static, so every registered instance fills the same list; tests clear it
        /// themselves before checking its contents.
        /// </summary>
        internal static readonly List<string> Messages = new List<string>();

        /// <summary>
        /// Special messages are stored with their title in front, as "title:message".
        /// </summary>
        public void ReceiveSpecialMessage(string message, string title) { Messages.Add(title + ":" + message); }

        public void ReceiveGeneralMessage(string message, bool isMainMessage) { Messages.Add(message); }

        /// <summary>
        /// A new receiver is registered on each call, and IoDevice is set before OpenIoDevice is
        /// called.
        /// </summary>
        internal static void Open(ConstValues.IoDeviceType device)
        {
            MessageTransfer.RegistReceiver(new LogicRig());
            ConstValues.IoDevice = device;
            GuiInterface.OpenIoDevice();
        }

        // テストホストの起動フォルダ (Application.StartupPath) へ、出力フォルダに付いてきた TSP ファイルを置く
        internal static void ShipTspFiles()
        {
            Directory.CreateDirectory(ConstValues.SystemPath + @"\Tsp");
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "System", "Tsp")))
            {
                File.Copy(file, ConstValues.SystemPath + @"\Tsp\" + Path.GetFileName(file), true);
            }
        }

        internal static TspParameter SmallTsp()
        {
            return new TspParameter("小") { FftPointBit = 12, MParameter = 1024, TimeShift = 256 };
        }

        // 1次ローパス 1kHz の |H| (MeasSetG / MeasSetZsp の既定の VirtualZ)
        internal static double LowPassAbs(int bin)
        {
            double f = bin * 48000.0 / 4096;
            // |H| = 1/√(1 + (f/1000)²); bin 85 gives f ≈ 996.1 Hz and |H| ≈ 0.7085.
            return 1 / System.Math.Sqrt(1 + f * f / 1e6);
        }
    }
}
