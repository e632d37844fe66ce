using System.Globalization;
using System.Resources;
using System.Web.Compilation;

namespace Ufida.T.EAP.Aop
{
    /// <summary>
    /// Serves the site's global resources (GetGlobalResourceObject) from the texts embedded in
    /// this assembly, which ResourceHelper reads too; registered in Web.config.
    /// </summary>
    public class GlobalResourceProviderFactory : ResourceProviderFactory
    {
        /// <summary>
        /// Mono asks for "Resources.&lt;classKey&gt;", .NET for the class key alone.
        /// </summary>
        public override IResourceProvider CreateGlobalResourceProvider(string classKey)
        {
            return new GlobalResourceProvider(classKey.StartsWith("Resources.") ? classKey.Substring("Resources.".Length) : classKey);
        }

        public override IResourceProvider CreateLocalResourceProvider(string virtualPath)
        {
            return new GlobalResourceProvider(virtualPath);
        }

        private class GlobalResourceProvider : IResourceProvider
        {
            private string classKey;

            public GlobalResourceProvider(string classKey)
            {
                this.classKey = classKey;
            }

            public object GetObject(string resourceKey, CultureInfo culture)
            {
                return ResourceHelper.GetManager(classKey).GetObject(resourceKey, culture);
            }

            public IResourceReader ResourceReader
            {
                get { return null; }
            }
        }
    }
}
