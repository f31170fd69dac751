/*
 * Provides Sum, Max and Min that treat a NaN operand as missing and return the other one, so NaN
 * results come only when both inputs are NaN. RecalculateStatistics uses Sum to total runs and
 * sessions.
 */
using System;
using System.Linq;

namespace IXVEVO.PC.PAL.Model.Data
{
    static class Calculator
    {
        /// <summary>
        /// For example, Sum(NaN, 3) gives 3 and Sum(2, 3) gives 5.
        /// </summary>
        internal static double Sum(double a, double b)
        {
            if (double.IsNaN(a))
            {
                return b;
            }

            if (double.IsNaN(b))
            {
                return a;
            }

            return a + b;
        }

        internal static double Max(double a, double b)
        {
            if (double.IsNaN(a))
            {
                return b;
            }

            if (double.IsNaN(b))
            {
                return a;
            }

            return Math.Max(a, b);
        }

        internal static double Min(double a, double b)
        {
            if (double.IsNaN(a))
            {
                return b;
            }

            if (double.IsNaN(b))
            {
                return a;
            }

            return Math.Min(a, b);
        }
    }
}
