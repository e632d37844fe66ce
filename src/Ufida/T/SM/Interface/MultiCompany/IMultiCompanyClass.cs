/*
 * Contract for filing an account under a named company class.
 */
namespace Ufida.T.SM.Interface.MultiCompany
{
    public interface IMultiCompanyClass
    {
        void AddToDefaultClass(string accId, string accNum, string accName, string className);
    }
}
