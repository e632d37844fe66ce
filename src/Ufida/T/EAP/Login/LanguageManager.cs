/*
 * Builds a list of available languages from the language service, keyed by name with each code as
 * its value and kept sorted by name.
 */
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using System.Collections;
using System.Collections.Generic;

namespace Ufida.T.EAP.Login
{

    public class LanguageManager
    {
        public LanguageManager()
        {
        }

        public static SortedList GetLanguageList()
        {
            SortedList res = new SortedList();

            ILanguageService serv = Aop.ServiceFactory.getService() as ILanguageService;
            FillLanguages(ref res, serv.GetLanguages());

            return res;
        }

        private static void FillLanguages(ref SortedList lst, IList<LanguageInfo> langusges)
        {
            foreach (LanguageInfo li in langusges)
            {
                // SortedList.Add throws on a duplicate or null name, so each language name must be
                // unique.
                lst.Add(li.Name, li.Code);
            }
        }
    }
}
