/*
 * Looks up page parameters in two places: the current HTTP request first, then a string dictionary
 * that session state holds under a key carried in the powerRequestKey query parameter.
 * GetPowerRequestKey reads that key, and the private GetPowerRequestDic uses it to fetch the
 * dictionary. The public methods then either render all of the dictionary's keys or values as one
 * comma-separated quoted list or return a single named value. Every member is static, and the only
 * stored state is the parameter name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web;

/// <summary>
///以下内容封装了权限控制系统内的权限参数提取方法。
///应用于页面中对相应命名空间的静态引用。
/// </summary>
public static class PowerRequest
{
    public static string GetPowerRequestKey(Page page)
    {
        string powerRequestKey = page.Request.QueryString[strPowerRequestKey];
        if (!String.IsNullOrEmpty(powerRequestKey))
        {
            return powerRequestKey;
        }
        else
            return String.Empty;
    }

    private static Dictionary<string, string> GetPowerRequestDic(Page page)
    {
        string powerRequestKey = PowerRequest.GetPowerRequestKey(page);
        if (!String.IsNullOrEmpty(powerRequestKey))
        {
            // The session entry is cast directly, so a value of another type there throws
            // InvalidCastException, while a missing entry gives null.
            Dictionary<string, string> dic = (Dictionary<string, string>)page.Session[powerRequestKey];
            return dic;
        }
        else
            return null;
    }

    /// <summary>
    /// 权限参数Key数组字符串，以逗号分割。示例：'Code','Name'
    /// </summary>
    /// <returns></returns>
    public static string GetPowerRequestDicKeysString(Page page)
    {
        StringBuilder sbKeys = new StringBuilder();
        Dictionary<string, string> dic = PowerRequest.GetPowerRequestDic(page);
        if (dic != null && dic.Count > 0)
        {
            foreach (KeyValuePair<string, string> item in dic)
            {
                sbKeys.Append("'");
                sbKeys.Append(item.Key);
                sbKeys.Append("',");
            }
            // Drops the trailing comma left by the last item, so keys Code and Name give
            // 'Code','Name'.
            sbKeys.Remove(sbKeys.Length - 1, 1);
        }
        return sbKeys.ToString();
    }

    public static string GetPowerRequestDicValuesString(Page page)
    {
        StringBuilder sbValues = new StringBuilder();
        Dictionary<string, string> dic = PowerRequest.GetPowerRequestDic(page);
        if (dic != null && dic.Count > 0)
        {
            foreach (KeyValuePair<string, string> item in dic)
            {
                sbValues.Append("\"");
                // Backslashes are doubled, so a value a\b is written as "a\\b".
                sbValues.Append(item.Value.Replace("\\", "\\\\"));
                sbValues.Append("\",");
            }
            sbValues.Remove(sbValues.Length - 1, 1);
        }
        return sbValues.ToString();
    }

    private static string Decode(string para, Encoding encoding = null)
    {
        try
        {
            para = Microsoft.JScript.GlobalObject.unescape(para);
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }
            byte[] buffer = Convert.FromBase64String(para);
            string paranew = encoding.GetString(buffer);
            // After Base64 decoding, text that still contains %2B, %3D or %20 is URL-decoded as
            // UTF-8. Any other text is unescaped a second time.
            if (paranew.Contains("%2B") || paranew.Contains("%3D")||paranew.Contains("%20"))
            {
                return HttpUtility.UrlDecode(paranew, Encoding.UTF8);
            }
            else
            {
                return Microsoft.JScript.GlobalObject.unescape(paranew);
            }
        }
        catch
        {
            // On any failure para is returned, and by this point it may already have been
            // unescaped once.
            return para;
        }
    }

    public static string QueryString(Page page, string key)
    {
        HttpRequest req = page.Request;
        // The HttpRequest indexer searches query string, form, cookies and server variables in
        // turn. A value that is present but empty is returned as empty, without falling back to
        // session.
        object value = req[key];
        if (value != null)
        {
            return value.ToString();
        }
        string powerRequestKey = PowerRequest.GetPowerRequestKey(page);
        if (!String.IsNullOrEmpty(powerRequestKey))
        {
            Dictionary<string, string> dicPara = (Dictionary<string, string>)page.Session[powerRequestKey];
            if (dicPara != null && dicPara.ContainsKey(key))
            { 
               return dicPara[key];
            }
        }
        return String.Empty;
    }

    private static string strPowerRequestKey = "powerRequestKey";
}
