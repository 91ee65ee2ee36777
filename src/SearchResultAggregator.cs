using System;
using System.Collections.Generic;
using System.Linq;

namespace kuaishuo
{
    /// <summary>
    /// For gathering the results of multiple queries and calculating some
    /// "average" relevance for each unique result.
    /// </summary>
    public class SearchResultAggregator
    {
        /// <summary>
        /// Keyed by entry id. The first object seen for an id is kept, and later copies only add
        /// their relevance to it.
        /// </summary>
        private Dictionary<int, DictionaryEntry> bucket = new Dictionary<int, DictionaryEntry>();

        /// <summary>
        /// Counts how many times an id was seen across all added arrays, including repeats within
        /// one array.
        /// </summary>
        private Dictionary<int, int> hitCounter = new Dictionary<int, int>();

        /// <summary>
        /// Number of Add calls, including calls with an empty array.
        /// </summary>
        private int total;

        /// <summary>
        /// Add a set of results to the aggregator.
        /// </summary>
        /// <param name="results"></param>
        public void Add(DictionaryEntry[] results)
        {
            foreach (var entry in results)
            {
                if (!bucket.ContainsKey(entry.id))
                {
                    bucket[entry.id] = entry;
                    hitCounter[entry.id] = 1;
                }
                else
                {
                    bucket[entry.id].relevance += entry.relevance;
                    hitCounter[entry.id]++;
                }
            }
            total++;
        }

        /// <summary>
        /// Sorting method.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private static int CompareResultsByRelevance(DictionaryEntry a, DictionaryEntry b)
        {
            if (a.relevance == b.relevance)
            {
                // compare pinyins instead
                return a.pinyin.CompareTo(b.pinyin);
            }
            else
            {
                if (a.relevance < b.relevance)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Get the results as an array.
        /// </summary>
        /// <param name="cutoff"></param>
        /// <returns></returns>
        public DictionaryEntry[] Results(int cutoff = 0)
        {
            var arr = new List<DictionaryEntry>();
            // With no prior Add the bucket is empty, so total is never divided by zero here.
            // Relevance is rewritten in place, so a second call rescales it again.
            foreach (DictionaryEntry entry in bucket.Values)
            {
                entry.relevance = entry.relevance * hitCounter[entry.id] / total;
                if (entry.relevance > cutoff)
                {
                    arr.Add(entry);
                }
            }
            arr.Sort(CompareResultsByRelevance);
            return arr.ToArray();
        }
    }
}
