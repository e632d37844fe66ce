using System.Collections;

namespace Ufida.T.AA.DR.Interface
{
    public interface IMember
    {
        /// <summary>
        /// MemberDTOs of the current account that match the filter.
        /// </summary>
        IList FindList(string fields, string where);
    }
}
