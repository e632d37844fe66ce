using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Ufida.T.EAP.Aop
{
    /// <summary>
    /// Hands out the application server's services: the classes of the assembly named by the
    /// appSetting AppServerAssembly. The untyped result casts to every interface the server
    /// implements, as the remote proxy did.
    /// </summary>
    public static class ServiceFactory
    {
        private static ConcurrentDictionary<Type, Type> implementations = new ConcurrentDictionary<Type, Type>();
        private static Type[] serverTypes;

        public static T getService<T>()
        {
            return (T)Create(typeof(T));
        }

        /// <summary>
        /// The server runs in this process, so the host and port of the call change nothing.
        /// </summary>
        public static T getService<T>(CallParas paras)
        {
            return getService<T>();
        }

        public static object getService()
        {
            return new ServiceProxy().GetTransparentProxy();
        }

        public static object getService(CallParas paras)
        {
            return getService();
        }

        /// <summary>
        /// The server class implementing the interface, or null when there is none.
        /// </summary>
        internal static Type FindImplementation(Type serviceType)
        {
            return implementations.GetOrAdd(serviceType, type =>
            {
                if (serverTypes == null)
                {
                    serverTypes = Assembly.Load(ConfigurationManager.AppSettings["AppServerAssembly"]).GetTypes();
                }
                return serverTypes.FirstOrDefault(t => t.IsClass && !t.IsAbstract && type.IsAssignableFrom(t));
            });
        }

        internal static object Create(Type serviceType)
        {
            Type implementation = FindImplementation(serviceType);
            return implementation == null ? null : Activator.CreateInstance(implementation);
        }

        /// <summary>
        /// Forwards each call to the server class that implements the called interface.
        /// </summary>
        private class ServiceProxy : RealProxy, IRemotingTypeInfo
        {
            public ServiceProxy()
                : base(typeof(MarshalByRefObject))
            {
            }

            public string TypeName { get; set; }

            public bool CanCastTo(Type fromType, object o)
            {
                return FindImplementation(fromType) != null;
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                try
                {
                    object result = call.MethodBase.Invoke(Create(call.MethodBase.DeclaringType), call.Args);
                    return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
                }
                catch (TargetInvocationException ex)
                {
                    return new ReturnMessage(ex.InnerException, call);
                }
            }
        }
    }
}
