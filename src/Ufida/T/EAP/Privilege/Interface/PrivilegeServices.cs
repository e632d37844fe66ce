namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IUserService
    {
        UserDTO GetCurrentUser();
        bool IsAccountManager(string userId);
        /// <summary>
        /// Applies the account's bought-user rule; a message when users had to be limited.
        /// </summary>
        string ApplyBuyingUserRule(string accId, string userIds);
    }

    public interface IGroupService
    {
    }

    public interface IHoldFunctionAuthService
    {
        bool IsHasAuth(string userId, string menuCode, string functionName);
    }

    public interface IOperationAuthService
    {
        bool IsHasAuth(string userId, string menuCode, string operation);
    }

    public interface IPrivilegeCacheService
    {
        void ClearPrivilegeCache(string dsName);
    }
}
