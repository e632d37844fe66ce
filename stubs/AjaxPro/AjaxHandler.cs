// Stand-in for AjaxPro.2's handler behind ajaxpro/*.ashx: a GET answers the JavaScript proxy of a
// class, a POST with header X-AjaxPro-Method invokes one of its [AjaxMethod] methods.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.SessionState;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AjaxPro
{
    /// <summary>
    /// This handler always asks for read-write session through IRequiresSessionState, so the
    /// RequireSessionState named on an [AjaxMethod] has no effect here; AjaxPro.2 uses that setting
    /// to give a method read-only session or none.
    /// </summary>
    public class AjaxHandler : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            string typeName = VirtualPathUtility.GetFileName(context.Request.FilePath);
            Type type = Type.GetType(typeName.Substring(0, typeName.Length - ".ashx".Length), true);
            MethodInfo[] methods = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.IsDefined(typeof(AjaxMethodAttribute), true)).ToArray();
            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            if (context.Request.HttpMethod == "POST")
            {
                context.Response.ContentType = "application/json";
                context.Response.Write(Invoke(context, type, methods));
            }
            else
            {
                context.Response.ContentType = "application/x-javascript";
                context.Response.Write(Proxy(context, type, methods));
            }
        }

        /// <summary>
        /// Answers {"value": result}, or {"error": {"Message", "Type"}} when the method throws.
        /// </summary>
        private static string Invoke(HttpContext context, Type type, MethodInfo[] methods)
        {
            try
            {
                string name = context.Request.Headers["X-AjaxPro-Method"];
                MethodInfo method = methods.First(m => m.Name == name);
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                JObject json = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
                // Arguments are read and answers written with Json.NET; AjaxPro.2 has its own
                // serializer and converters, so dates and some other types are not written the
                // same way there.
                JsonSerializer serializer = JsonSerializer.Create(JavaScriptSerializer.Settings);
                object[] args = method.GetParameters().Select(p => json[p.Name] != null && json[p.Name].Type != JTokenType.Null
                    ? json[p.Name].ToObject(p.ParameterType, serializer)
                    : (p.HasDefaultValue ? p.DefaultValue : (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null))).ToArray();
                object value = method.Invoke(Activator.CreateInstance(type), args);
                return JavaScriptSerializer.Serialize(new { value = value });
            }
            catch (Exception ex)
            {
                Exception error = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                return JavaScriptSerializer.Serialize(new { error = new { Message = error.Message, Type = error.GetType().FullName } });
            }
        }

        /// <summary>
        /// One function per method: named arguments, then an optional callback. Without a callback
        /// the call is synchronous and returns the answer.
        /// </summary>
        private static string Proxy(HttpContext context, Type type, MethodInfo[] methods)
        {
            AjaxNamespaceAttribute ns = (AjaxNamespaceAttribute)Attribute.GetCustomAttribute(type, typeof(AjaxNamespaceAttribute));
            StringBuilder sb = new StringBuilder();
            sb.Append("window.AjaxPro=window.AjaxPro||{toJSON:function(o){return JSON.stringify(o);}};\r\n");
            sb.Append("window['").Append(ns != null ? ns.ClientNamespace : type.FullName).Append("']={\r\n");
            sb.Append("url:'").Append(context.Request.RawUrl.Split('?')[0]).Append("',\r\n");
            sb.Append("invoke:function(m,a,cb){var x=new XMLHttpRequest();x.open('POST',this.url,cb!=null);");
            sb.Append("x.setRequestHeader('X-AjaxPro-Method',m);x.setRequestHeader('Content-Type','application/json; charset=utf-8');");
            sb.Append("if(cb){x.onreadystatechange=function(){if(x.readyState==4){cb(JSON.parse(x.responseText));}};}");
            sb.Append("x.send(JSON.stringify(a));return cb?null:JSON.parse(x.responseText);}");
            foreach (MethodInfo method in methods.GroupBy(m => m.Name).Select(g => g.First()))
            {
                string[] names = method.GetParameters().Select(p => p.Name).ToArray();
                sb.Append(",\r\n").Append(method.Name).Append(":function(");
                sb.Append(string.Join(",", names.Concat(new[] { "callback" }))).Append("){return this.invoke('").Append(method.Name).Append("',{");
                sb.Append(string.Join(",", names.Select(n => "'" + n + "':" + n))).Append("},callback);}");
            }
            sb.Append("\r\n};\r\n");
            return sb.ToString();
        }
    }
}
