/*
 * Converts between comma-separated number lists such as "1,3-5" and integer sequences.
 * ToDecimalRange expands each part through GetRange, and ToStringRange folds consecutive ascending
 * runs back into "a-b" text, so "1,2,3,5" comes back as "1-3,5".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Solbetec.Format.Strings
{
    public static class DecimalRange
    {
        /// <summary>
        /// Counts in whichever direction reaches end, with both ends included: (5, 3) yields 5, 4,
        /// 3 and (2, 2) yields just 2.
        /// </summary>
        public static IEnumerable<int> GetRange (int start, int end)
        {
            if (start > end)
            {
                for (int i=start; i >= end; i--)
                {
                    yield return i;
                }
            }
            else
            {
                for (int i = start; i <= end; i++)
                {
                    yield return i;
                }
            }
        }

        public static IEnumerable<int> ToDecimalRange(string numbers)
        {
            List<int> ret = new List<int>();
            string[] parts = numbers.Split(',');
            // Each bound may carry its own minus sign, so "-3--1" reads as -3 to -1.
            Regex rgx = new Regex(@"(-?\d+)-(-?\d+)");

            foreach(var part in parts)
            {
                if (string.IsNullOrWhiteSpace(part)) continue;

                int single = 0;
                // A bare number, including a negative one like "-4", is taken here before the
                // range pattern is tried.
                if (int.TryParse(part, out single))
                {
                    ret.Add(single);
                    continue;
                }

                // Parts that are neither a number nor a range are skipped without error.
                if (rgx.IsMatch(part))
                {
                    var match = rgx.Match(part);
                    int start = int.Parse(match.Groups[1].Value);
                    int end = int.Parse(match.Groups[2].Value);
                    foreach (var i in GetRange(start, end))
                    {
                        ret.Add(i);
                    }
                    continue;
                }
            }
            // Duplicates from overlapping parts such as "1-3,2" are removed.
            return ret.Distinct();
        }

        public static string ToStringRange(IEnumerable<int> numbers)
        {
            var ret = string.Join(",", numListToPossiblyDegenerateRanges(numbers).Select(r => PrettyRange(r)));
            return ret;
        }

        static IEnumerable<Tuple<int, int>> numListToPossiblyDegenerateRanges(IEnumerable<int> numList)
        {
            Tuple<int, int> currentRange = null;
            foreach(int num in numList)
            {
                if (currentRange == null)
                {
                    currentRange = Tuple.Create(num, num);
                }
                else if (currentRange.Item2 == num - 1)
                {
                    // Only a value exactly one above the run's end extends it, so descending or
                    // unsorted input like 3,2,1 stays as separate single values.
                    currentRange = Tuple.Create(currentRange.Item1, num);
                }
                else
                {
                    yield return currentRange;
                    currentRange = Tuple.Create(num, num);
                }
            }
            if (currentRange != null) yield return currentRange;
        }

        static string PrettyRange(Tuple<int,int> range)
        {
            if (range.Item1 == range.Item2) return range.Item1.ToString();
            return string.Format("{0}-{1}", range.Item1, range.Item2);
        }
    }
}
