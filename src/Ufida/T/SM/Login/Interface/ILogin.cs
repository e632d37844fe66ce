using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.SM.Login.Interface
{
    public interface ILogin
    {
        /// <summary>
        /// The user signed in to the account, or null when the name or password is wrong.
        /// </summary>
        UserInfo Login(string accNum, string userName, string password);
        void UnRegister();
    }
}
