namespace IXVEVO.PC.Activation.Utils
{
    public class SchedulingManagerUtils
    {
        #region Util methods

        /// <summary>
        /// Calclulate Great Common Divider
        /// </summary>
        /// <param name="a">first operand</param>
        /// <param name="b">second operand</param>
        /// <returns>the gcd between a and b </returns>
        public static int GetGcd(int a, int b)
        {
            // Operands are swapped so a is never smaller, e.g. GetGcd(12, 18) runs as (18, 12),
            // then (12, 6), then (6, 0) returning 6.
            if (a < b)
            {
                return GetGcd(b, a);
            }
            // With b zero the result is a, so GetGcd(0, 0) returns 0.
            if (b == 0)
            {
                return a;
            }
            return GetGcd(b, a % b);
        }
        #endregion

    }
}
