using System.Collections;

namespace Ufida.T.AA.FI.Interface
{
    public interface IAssetClassService
    {
        /// <summary>
        /// AssetClassDTOs of the current account that match the filter, in its ORDER BY.
        /// </summary>
        IList FindList(string fields, string where);
    }
}
