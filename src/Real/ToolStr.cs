/*
 * String helpers: a bounds-checked substring, and a comparison that splits both strings into
 * alternating runs of digits and non-digits. Runs that both parse as int compare by value, and
 * other runs compare as text. This gives the ordering FInfo uses to sort names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Real
{
    public class ToolStr
    {
        public static bool SubString(string pValue, int pStart, int pLen, out string pResult)
        {
            pResult = "";

            // A non-positive length returns true with "" before pStart is checked at all.
            if (pLen < 1)
            {
                return true;
            }

            // A range that runs past the end fails: "abc" with start 1 and length 3 needs 4
            // characters and gives false.
            if (pValue.Length < pStart + pLen)
            {
                return false;
            }

            pResult = pValue.Substring(pStart, pLen);
            return true;
        }

        //  数字を考慮したソート
        public static int Compare(string pStr1, string pStr2)
        {
            List<string> lStr1 = SplitDigits(pStr1);
            List<string> lStr2 = SplitDigits(pStr2);

            // i1 and i2 always move together. The shorter run list sorts first when all shared
            // runs are equal, so ["file"] comes before ["file","2"].
            for (int i1 = 0, i2 = 0; ; i1++, i2++)
            {
                if (lStr1.Count <= i1)
                {
                    return i2 < lStr2.Count ? -1 : 0;
                }
                if (lStr2.Count <= i2)
                {
                    return 1;
                }

                int val1, val2;
                // "file2" against "file10" splits into ["file","2"] and ["file","10"], and 2 < 10
                // gives -1. "01" and "1" compare equal, and so do any runs too long to parse as
                // int fall back to text comparison.
                if (int.TryParse(lStr1[i1], out val1) && int.TryParse(lStr2[i2], out val2))
                {
                    if (val1 < val2)
                    {
                        return -1;
                    }
                    if (val1 > val2)
                    {
                        return 1;
                    }
                }
                else
                {
                    // This is a culture-sensitive string CompareTo, used when either run fails to
                    // parse as int.
                    int cmp = lStr1[i1].CompareTo(lStr2[i2]);
                    if (cmp != 0)
                    {
                        return cmp;
                    }
                }
            }
        }

        static List<string> SplitDigits(string pStr)
        {
            List<string> rtn = new List<string>();

            int type = 0;
            string work = "";
            foreach (char c in pStr)
            {
                int type2 = -1;
                // A character counts as a digit when it alone parses as int.
                if (int.TryParse(c.ToString(), out _))
                {
                    type2 = 1;
                }

                // type starts at 0, so the first character never closes a run; a run is closed
                // only when the kind changes.
                if (type != 0 && type != type2)
                {
                    rtn.Add(work);
                    work = "";
                }
                work += c.ToString();
                type = type2;
            }
            // The last run is always added, so an empty string gives a list holding one empty
            // string.
            rtn.Add(work);
            return rtn;
        }
    }
}
