/*
 * Orders strings so that runs of digits compare by numeric value, e.g. "item2" before "item10".
 * Compare(string, string) strips spaces and splits each string into alternating text and digit
 * pieces, and the private overload walks both piece lists in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace garsaTra.Common
{
    public class NaturalSorting : IComparer<string>
    {
        private IComparer<int> _intComparer = Comparer<int>.Default;

        /// <summary>
        /// Compare a string to the pattern used for sorting, which will detect digits and arrange them numerically.
        /// </summary>
        private int Compare(IEnumerable<string> x, IEnumerable<string> y)
        {
            using (var enumeratorX = x.GetEnumerator())
            using (var enumeratorY = y.GetEnumerator())
            {
                while(true)
                {
                    var xHasNext = enumeratorX.MoveNext();
                    var yHasNext = enumeratorY.MoveNext();

                    if (!xHasNext && !yHasNext)
                        return 0;

                    // A string that runs out of pieces first sorts earlier, so a prefix comes
                    // before its extensions.
                    if (!xHasNext)
                        return -1;

                    if (!yHasNext)
                        return 1;

                    var comparison = 0;

                    var x1 = -1;
                    // The choice rests on the x piece alone: when it is numeric, a non-numeric y
                    // piece becomes -1 and sorts before it. Digit runs too large for int fall
                    // through to string comparison.
                    if (Int32.TryParse(enumeratorX.Current, out x1))
                    {
                        var y1 = -1;
                        Int32.TryParse(enumeratorY.Current, out y1);

                        comparison = _intComparer.Compare(x1, y1);
                    }
                    else
                    {
                        comparison = String.Compare(enumeratorX.Current, enumeratorY.Current);
                    }

                    if (comparison != 0)
                        return comparison;
                }
            }
        }
        /// <summary>
        /// Compare a string to another string based on the pattern used for sorting.
        /// </summary>
        public int Compare(String x, String y)
        {
            // The capture group keeps the digit runs in the split output; a string starting with a
            // digit yields an empty first piece.
            var xx = Regex.Split(x.Replace(" ", ""), @"([0-9]+)");
            var yy = Regex.Split(y.Replace(" ", ""), @"([0-9]+)");

            return Compare(xx, yy);
        }
    }
}
