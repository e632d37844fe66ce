// Stand-in for the file upload of the fork of AjaxPro.2 that this code calls: a page that
// implements IFileUpload and receives posted files gets them in Upload while it is processed.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;

namespace AjaxPro.Handler.FileUpload
{
    public interface IFileUpload
    {
        void Upload(List<HttpFile> files, NameValueCollection formValues);
    }

    public class HttpFile
    {
        private HttpPostedFile postedFile;

        public HttpFile(HttpPostedFile postedFile)
        {
            this.postedFile = postedFile;
        }

        /// <summary>
        /// The file name as the browser sent it (a full client path in some browsers).
        /// </summary>
        public string Name
        {
            get { return postedFile.FileName; }
        }

        public void SaveAs(string fileName)
        {
            postedFile.SaveAs(fileName);
        }
    }

    /// <summary>
    /// HTTP module (registered in Web.config) that hands the posted files to an IFileUpload page
    /// during its Load, so the script the page registers there is rendered back.
    /// </summary>
    public class FileUploadModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.PreRequestHandlerExecute += OnPreRequestHandlerExecute;
        }

        public void Dispose()
        {
        }

        private void OnPreRequestHandlerExecute(object sender, EventArgs e)
        {
            HttpContext context = ((HttpApplication)sender).Context;
            IFileUpload upload = context.Handler as IFileUpload;
            if (upload != null && context.Handler is Page && context.Request.Files.Count > 0)
            {
                List<HttpFile> files = new List<HttpFile>();
                for (int i = 0; i < context.Request.Files.Count; i++)
                {
                    files.Add(new HttpFile(context.Request.Files[i]));
                }
                ((Page)context.Handler).Load += delegate { upload.Upload(files, context.Request.Form); };
            }
        }
    }
}
