/*
 * Carries the default backup folder, and AccountManager.GPath appends a separator when the path
 * lacks one.
 */
namespace Ufida.T.EAP.DataStruct.Account
{
    public class DefaultBackUpPathInfo
    {
        public string BackUpPath { get; set; }
    }
}
