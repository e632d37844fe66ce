/*
 * Contract for reading one named option of a data source and clearing that source's cached
 * options.
 */
using Ufida.T.SM.AccountInfo.DTO;

namespace Ufida.T.SM.AccountOption.Interface
{
    public interface IAccountOptionService
    {
        AccountInfoDTO GetAccountInfoByName(string dsName, string name);
        void ClearAccountInfoCache(string dsName);
    }
}
