using System.IO;

namespace Ufida.T.EAP.Utils.Security
{
    public static class RequestChecker
    {
        /// <summary>
        /// The file name of an uploaded path, without its folders and without characters a file
        /// name may not hold, so it cannot point outside the folder it is saved in.
        /// </summary>
        public static string GetCleanFileName(string fileName)
        {
            string name = fileName.Substring(fileName.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c.ToString(), string.Empty);
            }
            return name.Trim('.', ' ');
        }
    }
}
