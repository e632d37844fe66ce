using System;

namespace Ufida.T.ME.DTO
{
    /// <summary>
    /// Points added to (or, when negative, taken from) each member.
    /// </summary>
    public class IntegralAdjustDTO
    {
        public decimal Integral { get; set; }
        public DateTime AdjustDate { get; set; }
        public string Memo { get; set; }
    }

    /// <summary>
    /// Points earned up to ClearDate are cleared, dated OprateDate.
    /// </summary>
    public class IntegralClearDTO
    {
        public DateTime OprateDate { get; set; }
        public DateTime ClearDate { get; set; }
    }
}
