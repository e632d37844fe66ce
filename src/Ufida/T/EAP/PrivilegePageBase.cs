/*
 * Base page that limits access to account managers. On every load it checks the session user with
 * the user service and raises an error for anyone else, which goes to the exception handler before
 * normal load processing continues.
 */
using System;
using System.Web;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.ErrorInfo;

namespace Ufida.T.EAP
{
    public class PrivilegePageBase : BasePage
    {
        protected bool isAccountManager = false;
        protected IUserService us = (IUserService)ServiceFactory.getService(); //用户服务
        protected IGroupService gs = (IGroupService)ServiceFactory.getService(); //角色服务

        /// <summary>
        /// Errors from the check, including a missing session user, go to the handler. base.OnLoad
        /// still runs afterward, so derived pages should read isAccountManager if they must stop.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                CheckRequest();
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }
            base.OnLoad(e);
        }

        private void CheckRequest()
        {
            UserInfo userInfo = (UserInfo)Session["UserInfo"];
            // Stores the result in the protected field so derived pages can read it after load.
            isAccountManager = us.IsAccountManager(userInfo.UserID);
            if (isAccountManager == false)
            {
                throw new Exception("非法操作");
            }
        }
    }
}
