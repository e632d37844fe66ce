using System;

namespace Ufida.T.RE.Interface
{
    public interface IRetail
    {
        /// <summary>
        /// Deletes the retail records up to the date; the text tells the user what was done.
        /// </summary>
        string ClearRetailData(DateTime toDate);
    }

    /// <summary>
    /// The U-Mall (micro shop) sign-in service: a code sent to a phone buys a token.
    /// </summary>
    public interface IUMall
    {
        string GetVerificationCode(string phone);
        string GetERPAuthorize(string phone, string verifyKey);
    }

    public interface IToken
    {
        string GetAuthorizeState();
    }
}
