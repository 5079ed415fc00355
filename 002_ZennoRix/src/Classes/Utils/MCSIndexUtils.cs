using System.Collections.Generic;
using System.Linq;
using System;
using log4net;
using ZennoRix.Data;

namespace ZennoRix.Classes.Utils
{
    class MCSIndexUtils
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(MCSIndexUtils));
        /// <summary>
        /// Both caches live for the whole process and are never cleared, so database changes after
        /// the first lookup are not seen.
        /// </summary>
        private static Dictionary<string, MCSIndex> MCSIndexCache = new Dictionary<string, MCSIndex>();
        private static Dictionary<string, List<MCSIndex>> MCSAllDataRatesCache = new Dictionary<string, List<MCSIndex>>();

        /// <summary>
        /// Any mode other than "ax" reads the "n" rows, but the mode is still part of the cache
        /// key. Callers get the cached list instance itself.
        /// </summary>
        public static List<MCSIndex> getDataRates(string mode, int width)
        {
            string cacheKey = mode + "_" + width.ToString();
            if (MCSAllDataRatesCache.ContainsKey(cacheKey))
            {
                return MCSAllDataRatesCache[cacheKey];
            }
            List<MCSIndex> allMcsData = new List<MCSIndex>();

            using (var gardafenDb = new GardafenDbContext())
            {
                if (!string.IsNullOrEmpty(mode) && mode.Equals("ax"))
                {
                    allMcsData = gardafenDb.McsIndexes.Where(item => item.Width == width && item.BSSMode.Equals("ax")).ToList();
                }
                else
                {
                    allMcsData = gardafenDb.McsIndexes.Where(item => item.Width == width && item.BSSMode.Equals("n")).ToList();
                }
            }
            if (allMcsData != null)
            {
                MCSAllDataRatesCache[cacheKey] = allMcsData;
            }
            return allMcsData;
        }
        public static int GetMCSIndexFor(double rate, int streams, bool shortGI, string mode)
        {
            int index = -1;
            try
            {

                // The rate is cast to int before dividing, so 300.7 over 2 streams gives 150. Zero
                // streams throws; the exception is caught below and -1 is returned.
                int newRate = (int)rate / streams;
                string cacheKey = mode + "_" + newRate.ToString() + "_" + 1;
                MCSIndex matchedIndex = null;

                if (MCSIndexCache.ContainsKey(cacheKey))
                {
                    matchedIndex = MCSIndexCache[cacheKey];
                }
                else
                {
                    using (var gardafenDb = new GardafenDbContext())
                    {
                        if (!string.IsNullOrEmpty(mode) && mode.Equals("ax"))
                        {
                            // Matches a single-stream row within ±1 of the per-stream rate. That
                            // is why the cache key ends in "_1".
                            matchedIndex = gardafenDb.McsIndexes.Where(item => item.Rate >= newRate - 1 && item.Rate <= newRate + 1 && item.Streams == 1 && item.BSSMode.Equals("ax")).FirstOrDefault();
                        } else
                        {
                            matchedIndex = gardafenDb.McsIndexes.Where(item => item.Rate >= newRate - 1 && item.Rate <= newRate + 1 && item.Streams == 1 && item.BSSMode.Equals("n")).FirstOrDefault();
                        }
                    }
                    // Misses are not cached, so an unmatched rate queries the database on every
                    // call.
                    if (matchedIndex != null)
                    {
                        MCSIndexCache[cacheKey] = matchedIndex;
                    }
                }

                if(matchedIndex == null)
                {
                    return -1;
                }

                if ("ac".Equals(mode))
                {
                    index = matchedIndex.VHTIndex;
                } else if("ax".Equals(mode))
                {
                    index = matchedIndex.HEIndex;
                }
                else
                {
                    index = matchedIndex.HTIndex;
                    // HT indexes count 8 per stream, so HT 7 with 3 streams becomes 23. The VHT
                    // fallback gets no stream offset.
                    if (index == -1)
                    {
                        index = matchedIndex.VHTIndex;
                    }
                    else if (streams > 1)
                    {
                        index += (streams - 1) * 8;
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }

            return index;
        }
    }
}
