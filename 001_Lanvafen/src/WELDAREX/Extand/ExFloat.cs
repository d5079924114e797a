/*
 * Rounds floats to three decimals through double Math.Round, which rounds exact halves to even.
 */
using System;

namespace WELDAREX.Extand
{
    public static class ExFloat
    {
        /// <summary>
        /// 修正计算误差：保留三位小数(毫米)，如0.99998为1、0.00002为0
        /// </summary>
        public static float NumCorrection(this float value)
        {
            return (float)Math.Round(value, 3);
        }
    }
}
