/*
 * Keeps a fixed registry of named baseline levels, each with a level and a unit for a logged
 * signal. Each static instance adds itself by name to a shared dictionary as it is built, so
 * Parse, GetAllList and GetDefault all read the same set. Value is settable, so a change is seen
 * by every holder of that instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Model
{
    public class LogBaseLine
    {
        /// <summary>
        /// Has no initializer and is created by the constructor, because static fields initialize
        /// in text order and the instances below are built first; a later initializer would replace
        /// the filled dictionary.
        /// </summary>
        private static Dictionary<string, LogBaseLine> all;
        public static LogBaseLine GetDefault()
        {
            return LogBaseLine.NormalizedValue;
        }
        public static readonly LogBaseLine SG = new LogBaseLine("SG", 0.5, "V");
        public static readonly LogBaseLine ChA = new LogBaseLine("CH:A", 0.5, "V");
        public static readonly LogBaseLine ChB = new LogBaseLine("CH:B", 0.5, "V");
        public static readonly LogBaseLine G = new LogBaseLine("G", 1.0, "a.u.");
        public static readonly LogBaseLine Power = new LogBaseLine("Power", 0.25, "a.u.");
        public static readonly LogBaseLine NormalizedValue = new LogBaseLine("正規化値", 1.0, "(arb.unit)");

        private string name;
        private double value;
        private string mainUnit;

        public double Value
        {
            get => value;
            set => this.value = value;
        }
        private LogBaseLine(string name, double value, string mainUnit)
        {
            this.name = name;
            this.value = value;
            this.mainUnit = mainUnit;
            if (all == null)
            {
                all = new Dictionary<string, LogBaseLine>();
            }
            // A repeated name makes Add throw while the type initializes.
            all.Add(name, this);
        }

        public override string ToString()
        {
            return name;
        }

        public static LogBaseLine Parse(string name)
        {

            // An unknown name throws, unlike LowPassFilter.Parse, which falls back to its default.
            if (all.ContainsKey(name))
            {
                return all[name];
            }
            else
            {
                throw new ArgumentException("不正なVレンジ名");
            }
        }

        public static List<LogBaseLine> GetAllList()
        {
            return all.Values.ToList();
        }

        public string MainUnit => mainUnit;
    }
}
