using System;
using System.Configuration;

namespace Ufida.T.EAP.Aop.Server
{
    public static class ServerConstants
    {
        /// <summary>
        /// The product line this site is deployed as: appSetting ProductLine.
        /// </summary>
        public static TPDeployment.ProductLine GetProductlineType()
        {
            return (TPDeployment.ProductLine)Enum.Parse(typeof(TPDeployment.ProductLine), ConfigurationManager.AppSettings["ProductLine"]);
        }
    }

    public class TPDeployment
    {
        public enum ProductLine
        {
            Standard,
            OpenCloud
        }
    }
}
