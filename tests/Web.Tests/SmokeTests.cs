using Ufida.T.EAP.Aop;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.Mutex.Interface;
using Xunit;

public class SmokeTests
{
    [Fact]
    public void ProxyCasts()
    {
        object service = ServiceFactory.getService();
        Assert.NotNull(service as IAccount);
        Assert.NotNull((IMutex)service);
        Assert.True(((IAccount)service).CheckIfExistAccount("1"));
        Assert.Equal("数据库备份到：", ResourceHelper.GetResourceValue("Account", "Account1336"));
    }
}
