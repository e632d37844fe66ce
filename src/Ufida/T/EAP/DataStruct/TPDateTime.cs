/*
 * Formats dates for display in one fixed pattern.
 */
using System;

namespace Ufida.T.EAP.DataStruct
{
    public static class TPDateTime
    {
        public enum ToStringStyle
        {
            Short
        }

        /// <summary>
        /// Short: the date alone, as 2026-12-31.
        /// </summary>
        public static string ToString(DateTime value, ToStringStyle style)
        {
            // The time of day is dropped, so 31 Dec 2026 at 23:59 gives 2026-12-31.
            return value.ToString("yyyy-MM-dd");
        }
    }
}
