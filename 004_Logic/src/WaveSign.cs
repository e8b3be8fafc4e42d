/*
 * Defines a closed set of four sign instances, each registering itself by name in a shared
 * dictionary while the static fields are initialized. ToString returns the registered name, so
 * Parse(sign.ToString()) gives back the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Logic {
    /// <summary>
    /// 波形符号
    /// </summary>
    public class WaveSign {

        /// <summary>
        /// Name-to-instance registry, filled only by the private constructor, so it holds exactly
        /// the four static instances.
        /// </summary>
        private static Dictionary<string, WaveSign> all;
        
        /// <summary>
        /// 波形符号P
        /// </summary>
        public static readonly WaveSign Positive = new WaveSign("P",1);

        /// <summary>
        /// 波形符号N
        /// </summary>
        public static readonly WaveSign Negative = new WaveSign("N",-1);

        /// <summary>
        /// 波形符号S
        /// </summary>
        public static readonly WaveSign Sum = new WaveSign("S",1);

        /// <summary>
        /// 無極性デバイス用の波形符号S
        /// </summary>
        public static readonly WaveSign NonPolarSum = new WaveSign("無極性デバイス用S",1);

        /// <summary>
        /// デフォルトの波形符号
        /// </summary>
        public static WaveSign GetDefault() {
            return Sum;
        }

        /// <summary>
        /// 波形符号に紐づけられた値
        /// </summary>
        private double value;

        /// <summary>
        /// 波形符号に紐づけられた値
        /// </summary>
        public double Value {
            // The multiplier is -1 for Negative and 1 for the other three signs.
            get {
                return this.value;
            }
        }
        /// <summary>
        /// 名前
        /// </summary>
        private string name;

        private WaveSign(string name,double value) {
            this.name = name;
            this.value = value;
            // The registry has no initializer, so it is created on the first constructor call
            // while the static fields are being set up.
            if (all == null) {
                all = new Dictionary<string, WaveSign>();
            }
            // Dictionary.Add throws on a duplicate name, so every name must be unique.
            all.Add(name, this);
        }

        public override string ToString() {
            return name;
        }

        /// <summary>
        /// Lookup is an exact, case-sensitive match: "S" returns Sum, while "s" throws
        /// ArgumentException.
        /// </summary>
        public static WaveSign Parse(string name) {
            if (all.ContainsKey(name)) {
                return all[name];
            }
            else {
                throw new ArgumentException("不正な波形符号名");
            }
        }
        public static List<WaveSign> GetAllList() {
            // Returns a new list on each call, so callers can change it without affecting the
            // registry.
            return all.Values.ToList();
        }
    }
}
