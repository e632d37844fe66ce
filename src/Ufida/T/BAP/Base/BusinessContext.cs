/*
 * Builds the business context of the current request: the user comes from TPContext, and account
 * options come from the account option service for that user's data source.
 */
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.AccountOption.Interface;

namespace Ufida.T.BAP.Base
{
    public class BusinessContext
    {
        public static BusinessContext Current
        {
            // A new instance on each read, so nothing is cached between calls.
            get { return new BusinessContext(); }
        }

        public UserInfo UserInfo
        {
            get { return TPContext.Current.User as UserInfo; }
        }

        /// <summary>
        /// Options of the current user's account.
        /// </summary>
        public BusinessAccountInfo AccountInfo
        {
            get
            {
                // Each read of AccountInfo calls the service again.
                IAccountOptionService service = ServiceFactory.getService<IAccountOptionService>();
                BusinessAccountInfo info = new BusinessAccountInfo();
                // True only when the stored value is exactly "1"; "0", "true" or any other text
                // gives false.
                info.HasSAProcessMerge = service.GetAccountInfoByName(UserInfo.DataSource, "HasSAProcessMerge").Value == "1";
                return info;
            }
        }
    }

    public class BusinessAccountInfo
    {
        public bool HasSAProcessMerge { get; set; }
    }
}
