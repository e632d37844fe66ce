/*
 * A language's display name and code, as ILanguageService.GetLanguages lists them.
 */
namespace Ufida.T.EAP.SystemObject
{
    public class LanguageInfo
    {
        public string Name { get; set; }
        public string Code { get; set; }
    }
}
