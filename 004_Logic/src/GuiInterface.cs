/*
 * Static entry point that holds the measurement sets, TSP collection, debug control and averaging
 * objects used by the GUI, and forwards device calls to App2504. Initialize must run before any of
 * these fields are read. It constructs them, loads the TSP data, creates the TSP named by the
 * default parameter, and gives the G, Single and Zsp sets conditions built from that parameter.
 */
using Model;
using Model.Model2504;
using System;

using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Logic.Tsp;
using Logic.MeasG;
using Logic.MeasSpeakerZ;
using Logic.MeasSingle;
using Logic.MeasAb;
using System.IO.Ports;


namespace Logic
{
    public static class GuiInterface
    {
        public static string GetLastResisterInfo()
        {
            return App2504.GetLastRegisterInfo();
        }

        public static MeasSetG MeasSetG;
        public static MeasSetZsp MeasSetZsp;

        public static AllTsp AllTsp;

        public static DebugControl DebugControl;

        public static MeasSetSingle MeasSetSingle;

        public static MeasSetAb MeasSetAb;

        public static AverageSpectrum1 AverageSpectrum1;
        public static AverageSpectrum2 AverageSpectrum2;
        public static void Initialize()
        {
            MeasSetG = new MeasSetG();
            MeasSetZsp = new MeasSetZsp();
            AllTsp = new AllTsp();

            DebugControl = new DebugControl();

            AverageSpectrum1 = new AverageSpectrum1();
            AverageSpectrum2 = new AverageSpectrum2();


            MeasSetSingle = new MeasSetSingle();


            // A failure while loading or creating is shown in a message box and swallowed. Any
            // condition not yet assigned when the failure occurs stays unset.
            try
            {
                AllTsp.Load();
                TspParameter parameter = AllTsp.Default.Parameter;

                // Creates the entry indexed by the default parameter's FileName from that same
                // parameter.
                AllTsp[parameter.FileName].Create(parameter);
                MeasConditionG condG = new MeasConditionG("-", parameter);
                MeasSetG.ConditionG = condG;

                MeasConditionSingle cond_single = new MeasConditionSingle("-", parameter);
                MeasSetSingle.Condition = cond_single;

                MeasConditionZsp condZsp = new MeasConditionZsp("-", parameter);
                MeasSetZsp.ConditionZsp = condZsp;

            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "TSPファイルの読み込みに失敗");
            }

            // Runs whether or not loading succeeded.
            App2504.SetLoopCount(0, false);
        }
        public static void OpenIoDevice()
        {
            App2504.Open();
        }

        public static void ClearMemory()
        {
            App2504.ClearMemory(524288);
        }


    }
}
