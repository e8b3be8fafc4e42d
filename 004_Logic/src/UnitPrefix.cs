/*
 * Creating each static prefix instance registers it under its symbol in a shared dictionary, so
 * Parse and GetAllList can only read prefixes that type initialization has already built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Logic
{
    public class UnitPrefix 
    {
        /// <summary>
        /// The constructor creates this on first use, so registration still works wherever this
        /// field sits relative to the prefix fields.
        /// </summary>
        static Dictionary<string, UnitPrefix> all;
        string name;
        double coefficient;

        public double Coefficient { get { return coefficient; } }

        //読み取り専用の値も定義
        public static readonly UnitPrefix pico = new UnitPrefix("p", 1.0e-12);
        public static readonly UnitPrefix nano = new UnitPrefix("n", 1.0e-9);
        public static readonly UnitPrefix micro = new UnitPrefix("u", 1.0e-6);
        public static readonly UnitPrefix mili = new UnitPrefix("m", 1.0e-3);
        public static readonly UnitPrefix None = new UnitPrefix("", 1.0);
        public static readonly UnitPrefix kilo = new UnitPrefix("k", 1.0e3);
        public static readonly UnitPrefix Mega = new UnitPrefix("M", 1.0e6);
        public static readonly UnitPrefix Giga = new UnitPrefix("G", 1.0e9);

        private UnitPrefix(string name, double value)
        {
            this.name = name;
            coefficient = value;
            if (all == null) all = new Dictionary<string, UnitPrefix>();
            // Add throws on a repeated symbol, so every prefix needs a distinct name; None is
            // stored under the empty string.
            all.Add(name, this);
        }

        public override string ToString()
        {
            return this.name;
        }

        public static UnitPrefix Parse(string name)
        {
            // Lookup is case-sensitive: "m" gives mili (1.0e-3) while "M" gives Mega (1.0e6).
            if (all.ContainsKey(name))
                return all[name];
            else
                throw new System.ArgumentException("不正な接頭語");
        }

        //リストに変換して返す
        public static List<UnitPrefix> GetAllList()
        {
            return all.Values.ToList();
        }
    }
}
