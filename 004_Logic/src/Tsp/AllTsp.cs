/*
 * Load fills a dictionary with one TimeStreatchedPulse per XML file under SystemPath\Tsp. Entries
 * are keyed by the FileName each TspParameter reads. The indexer and Default work only after Load.
 */
using System.Collections.Generic;
using System.IO;
using Model;

namespace Logic.Tsp
{
    /// <summary>
    /// Data\System\Tsp にあるTSPファイル（*.xml）の一覧。TSPファイル名で引く
    /// </summary>
    public class AllTsp
    {
        private Dictionary<string, TimeStreatchedPulse> all = new Dictionary<string, TimeStreatchedPulse>();

        /// <summary>
        /// A name that is absent throws KeyNotFoundException.
        /// </summary>
        public TimeStreatchedPulse this[string fileName] { get { return all[fileName]; } }

        public TimeStreatchedPulse Default { get { return this[ConstValues.DefaultTspName]; } }

        public void Load()
        {
            // Clearing first means a reload drops files that are gone.
            all.Clear();
            foreach (string file in Directory.GetFiles(ConstValues.SystemPath + @"\Tsp", "*.xml"))
            {
                TspParameter param = new TspParameter();
                param.LoadFromXml(file);
                // If two files have the same FileName, the later one replaces the earlier.
                all[param.FileName] = new TimeStreatchedPulse(param);
            }
        }
    }
}
