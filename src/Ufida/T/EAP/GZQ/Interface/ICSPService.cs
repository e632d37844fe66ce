/*
 * Declares one yes-or-no check on an account, given its DS name.
 */
namespace Ufida.T.EAP.GZQ.Interface
{
    public interface ICSPService
    {
        bool CheckAccountHasOrg(string dsName);
    }
}
