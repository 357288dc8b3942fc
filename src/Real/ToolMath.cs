/*
 * Euclid's greatest common divisor, and the least common multiple built on it, for int values.
 */
namespace Real
{
    public class ToolMath
    {
        //  最大公約数
        public static int GetGcd(int pVal1, int pVal2)
        {
            //  pVal2 <= pVal1 に整理
            if (pVal1 < pVal2)
            {
                int dummy = pVal2;
                pVal2 = pVal1;
                pVal1 = dummy;
            }

            while (0 < pVal2)
            {
                int dummy = pVal2;
                // For 18 and 12 the pairs run (12,6), then (6,0), giving 6.
                pVal2 = pVal1 % pVal2;
                pVal1 = dummy;
            }
            return pVal1;
        }

        //  最小公倍数
        public static int GetLcm(int pVal1, int pVal2)
        {
            int gcd = GetGcd(pVal1, pVal2);
            int val1= pVal1 / gcd;
            int val2 = pVal2 / gcd;
            // For 4 and 6: gcd 2, so 2 * 3 * 2 = 12.
            return val1 * val2 * gcd;
        }
    }
}
