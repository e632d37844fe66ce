// Stand-in for AjaxPro.2 (a fork of Michael Schwarz's AjaxPro, served by no registry): the
// attributes that mark a class and its methods as callable from the browser.
using System;

namespace AjaxPro
{
    /// <summary>
    /// Name of the JavaScript object that the generated proxy declares for the class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AjaxNamespaceAttribute : Attribute
    {
        public AjaxNamespaceAttribute(string clientNamespace)
        {
            ClientNamespace = clientNamespace;
        }

        public string ClientNamespace { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class AjaxMethodAttribute : Attribute
    {
        public AjaxMethodAttribute()
        {
            RequireSessionState = HttpSessionStateRequirement.ReadWrite;
        }

        public AjaxMethodAttribute(HttpSessionStateRequirement requireSessionState)
        {
            RequireSessionState = requireSessionState;
        }

        public HttpSessionStateRequirement RequireSessionState { get; private set; }
    }

    public enum HttpSessionStateRequirement
    {
        None,
        Read,
        ReadWrite
    }
}
