/*
 * Declares a service that lists the languages on offer, each with a name and a code.
 */
using System.Collections.Generic;
using Ufida.T.EAP.SystemObject;

namespace Ufida.T.EAP.Interface
{
    public interface ILanguageService
    {
        IList<LanguageInfo> GetLanguages();
    }
}
