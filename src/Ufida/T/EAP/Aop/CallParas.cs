namespace Ufida.T.EAP.Aop
{
    /// <summary>
    /// Where a service call goes: host and port of the application server.
    /// </summary>
    public class CallParas
    {
        public CallParas(string hostAndPort)
        {
            HostAndPort = hostAndPort;
        }

        public string HostAndPort { get; private set; }
    }
}
