/*
 * Numeric format strings for grouped decimals, money, whole numbers and percentages.
 */
using System;

namespace Fennetix.Common.Core.FormatStrings
{
    public sealed class NumericFormats
    {
        public const String Number2D = "#,0.##";
        public const String Money2D = "$#,0.##";
        public const String Number4D = "#,0.####";
        public const String Number = "N0";
        public const String Percent = "P0";
        public const String Percent2D = "P";
        /// <summary>
        /// The escaped \% prints a literal percent sign without the ×100 scaling that P applies.
        /// </summary>
        public const String PercentSimple2D = "#,0.##\\%";
    }
}
