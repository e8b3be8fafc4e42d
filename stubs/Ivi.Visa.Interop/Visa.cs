/*
 * Stand-in for the VISA COM interop (Ivi.Visa.Interop) and the GPIB instruments behind it, with only
 * the members Dmm and AnritsuMG443B call. No bus is driven: each opened address is one Instrument
 * that keeps every command written to it and answers each query: "*IDN?" with its address and
 * ":READ?" with its Reading, which a caller may set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Ivi.Visa.Interop
{
    public enum AccessMode { NO_LOCK }

    public enum IEEEASCIIType { ASCIIType_R8 }

    public interface IMessage
    {
        void Close();
    }

    /// <summary>One instrument on the stand-in bus.</summary>
    public class Instrument : IMessage
    {
        public string Address { get; }
        public List<string> Commands { get; } = new List<string>();
        public double Reading { get; set; }
        public bool IsOpen { get; private set; } = true;
        private string query = "";

        public Instrument(string address) { Address = address; }

        public void Write(string command)
        {
            if (!IsOpen) throw new InvalidOperationException("closed: " + Address);
            Commands.Add(command);
            if (command.TrimEnd().EndsWith("?")) query = command.Trim();
        }

        public string Read()
        {
            string asked = query;
            query = "";
            if (asked == "*IDN?") return "STAND-IN," + Address;
            if (asked == ":READ?") return Reading.ToString("R", CultureInfo.InvariantCulture);
            throw new InvalidOperationException("no query to answer: " + Address);
        }

        public void Close() { IsOpen = false; }
    }

    public interface ResourceManager
    {
        object Open(string resourceName, AccessMode mode, int openTimeout, string optionString);
    }

    public class ResourceManagerClass : ResourceManager
    {
        /// <summary>The instruments on the bus, by address.</summary>
        public static Dictionary<string, Instrument> Instruments { get; } = new Dictionary<string, Instrument>();

        public object Open(string resourceName, AccessMode mode, int openTimeout, string optionString)
        {
            if (!Instruments.TryGetValue(resourceName, out var instrument) || !instrument.IsOpen)
                Instruments[resourceName] = instrument = new Instrument(resourceName);
            return instrument;
        }
    }

    public interface FormattedIO488
    {
        IMessage IO { get; set; }
        void WriteString(string data, bool flushAndEND);
        string ReadString();
        object ReadNumber(IEEEASCIIType type, bool flushToEND);
    }

    public class FormattedIO488Class : FormattedIO488
    {
        public IMessage IO { get; set; }

        public void WriteString(string data, bool flushAndEND) { ((Instrument)IO).Write(data); }

        public string ReadString() { return ((Instrument)IO).Read(); }

        public object ReadNumber(IEEEASCIIType type, bool flushToEND)
        {
            return double.Parse(ReadString(), CultureInfo.InvariantCulture);
        }
    }
}
