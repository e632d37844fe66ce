/*
 * Handles a bar code file import in a dialog page. GetDynamicValues returns localized texts for
 * the page. Upload receives the posted file, accepts only .txt, .xls and .xlsx, saves it under
 * UserFiles with a tick-count prefix, and passes it with the user's delimiter to ImportFile.
 * ImportFile turns each data row into one string built from the inventory code, an optional index,
 * the session user ID and the bar code. It serializes the list and registers script that sets the
 * dialog's return value and closes the window. Errors go to HandleException, which hands the page
 * to the exception handler chosen for that error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Collections.Specialized;
using AjaxPro.Handler.FileUpload;

using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.Excel;
using Ufida.T.EAP.Aop;
using Ufida.T.BAP.Base.Util;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.UIP.Base.ExceptionHandler;

namespace Ufida.T.CodeBehind.ST.Common
{
    /// <summary>
    /// Inherits Page so that it can use Server, ClientScript and global resources, and implements
    /// IFileUpload so that the AjaxPro upload handler calls Upload.
    /// </summary>
    [AjaxPro.AjaxNamespace("_InvBarCodeImport")]
    public class InvBarCodeImport : System.Web.UI.Page, IFileUpload
    {
        [AjaxPro.AjaxMethod]
        public object GetDynamicValues()
        {
            string defaultSeparator = string.Empty;
            string strTitle = string.Empty;
            string strBtnName = string.Empty;
            string strRegularStr = string.Empty;
            // If any lookup fails, the handler runs and the remaining values keep their empty
            // defaults. The returned object is still built.
            try
            {
                //资源文件读取
                defaultSeparator = this.GetGlobalResourceObject("ST", "ClientTip_Common_Delimitera").ToString();
                strTitle = this.GetGlobalResourceObject("UA", "ClientTip_Common_TitleImportData").ToString();
                strBtnName = this.GetGlobalResourceObject("UA", "ClientTip_Common_ImportData").ToString();
                strRegularStr = this.GetGlobalResourceObject("ST", "ClientTip_CheckVoucherEdit_21").ToString();
                // Registers the control styles of a BasePage instance on this page.
                BasePage page = new BasePage();
                page.RegCtlCss(this);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return new
                {
                    defaultSeparator = defaultSeparator,
                    strTitle = strTitle,
                    strBtnName = strBtnName,
                    strRegularStr = strRegularStr
                }
                ;

        }
        //切记：此方法是IFileUpload接口中定义的方法，直接调用AJAX框架生成的js脚本用来文件上传，如果不需对文件储存位置或其他属性作更改，文件上传到该页面的该方法后框架会自动处理，因而此方法中的内容可不用处理。
        public void Upload(List<HttpFile> files, NameValueCollection formValues)
        {
            // Only the first posted file is used. An empty list throws ArgumentOutOfRangeException
            // before any checks.
            string path = files[0].Name;
            //截取选择文件全路径的文件名
            string fName = path.Substring((path.LastIndexOfAny(new char[] { '\\', '/' }) + 1));
            //只导入文本文件和Excel文件
            string extension = Path.GetExtension(fName).ToLower();
            // The extension is lowercased first, so ".XLSX" is accepted. Any other type is
            // reported to the handler and nothing is saved.
            if (extension != ".txt" && extension != ".xls" && extension != ".xlsx")
            {
                HandleException(new Exception("只能导入txt或Excel文件！"));
                return;
            }
            //获取将要保存在服务器端的文件全路径
            string serverSideExcelFullName = Server.MapPath("~/UserFiles/" + (DateTime.Now.Ticks.ToString() + "_" + fName).ToLower());
            files[0].SaveAs(serverSideExcelFullName);
            //获取用户输入的分隔符信息
            string strDelimiter = formValues["txtDelimiter"];
            // The delimiter is read from the "txtDelimiter" form field. If the field is absent it
            // is null, and the text reader then throws, which ImportFile hands to the exception
            // handler.
            ImportFile(serverSideExcelFullName, strDelimiter);
        }
        //此方法中主要是通过文件全路径判断出文件类型并获取相应文件中的数据，然后返回至前台
        private void ImportFile(string serverFullName, string delimiter)
        {
            try
            {
                UserInfo user = SessionStateManager.GetSession<UserInfo>("UserInfo");
                IList<string> list = new List<string>();
                // Every file that is not .txt goes to the Excel reader, which covers both .xls and
                // .xlsx.
                if (Path.GetExtension(serverFullName).Equals(".txt"))
                {
                    list = GetTxt(serverFullName, delimiter, user.UserID);
                }
                else
                {
                    list = GetExcelToDataTableBySheet(serverFullName, user.UserID);
                }
                // Either reader can return null when no rows qualify, and that null is serialized
                // and sent to the dialog as well.
                string jsstr = AjaxPro.JavaScriptSerializer.Serialize(list);
                // The script assumes a modal dialog opened with dialogArguments that exposes
                // AjaxPro. It hands the JSON back through window.returnValue and then closes the
                // window.
                string script = "window.returnValue=window.dialogArguments.AjaxPro.toJSON(" + jsstr + ");window.close();";
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "Prompt", script, true);

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Reads every worksheet. Column 0 holds the inventory code, column 1 the bar code, and
        /// column 2 an optional index. Each row gives code + "##" + index + user + bar code. With
        /// code "INV01", index "3", user "U1" and bar code "BC9" the result is "INV01##3U1BC9", and
        /// without an index it is "INV01U1BC9". Rows that lack the code or the bar code are
        /// skipped. Returns null, not an empty list, when nothing was collected.
        /// </summary>
        private IList<string> GetExcelToDataTableBySheet(string FileFullPath, string UserID)
        {
            IList<string> obj = new List<string>();
            AspExcel aspExcel = new AspExcel();
            aspExcel.Open(FileFullPath);
            //asp构件导入excel文件                 
            foreach (Aspose.Cells.Worksheet sheet in aspExcel.Sheets)
            {
                // The row loop runs up to the value of Cells.Count.
                int rows = sheet.Cells.Count;

                #region 循环获取选择数据
                //由于字符串字段过长，造成性能问题无法全部判断是否在库存中存在。所以此处先取出所有条码，然后通过单表读取方式判断。 
                object invCode = null;
                object barCode = null;
                bool hasIndex = false;
                string sindex = null;
                
                for (int i = 0; i < rows; i++)
                {
                    if (sheet.Cells[i, 2].Value != null)
                    {
                        hasIndex = true;
                        sindex = sheet.Cells[i, 2].Value.ToString();
                    }
                    else
                    {
                        // hasIndex is reset on every row, so an index from an earlier row is never
                        // attached to a row without one.
                        hasIndex = false;
                    }
                    
                    try
                    {
                        invCode = sheet.Cells[i, 0].Value;
                        barCode = sheet.Cells[i, 1].Value;
                        if (invCode != null && barCode != null)
                        {
                            if (hasIndex)
                            {
                                obj.Add(invCode.ToString().Trim() + "##" + sindex.Trim() + UserID + barCode.ToString().Trim());
                            }
                            else
                            {
                                obj.Add(invCode.ToString().Trim() + UserID + barCode.ToString().Trim());
                            }
                        }
                            
                    }
                    catch (Exception)
                    {
                        // If reading a cell throws after the code was read, the code and user ID
                        // are still recorded, for example "INV01U1".
                        if (invCode != null)
                        {
                            obj.Add(invCode.ToString().Trim() + UserID);

                        }
                    }
                }
                #endregion
            }

            if (obj.Count > 0)
            {
                return obj;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the text file as GB2312 and splits it only on "\r\n", dropping empty lines. A file
        /// with bare "\n" line endings stays one line. Each line becomes one string in the same
        /// format as the Excel reader's, and null is returned when nothing was collected.
        /// </summary>
        private IList<string> GetTxt(string serverSideExcelFullName, string delimiter, string UserID)
        {

            IList<string> obj = new List<string>();

            //流读取txt文件，并且根据分隔符去截取文件中的空格，回车，换行等符号
            FileStream fs = new FileStream(serverSideExcelFullName, FileMode.Open);
            StreamReader sr = new StreamReader(fs, System.Text.Encoding.GetEncoding("gb2312"));
            string stream = sr.ReadToEnd();
            sr.Close();
            fs.Close();
            string[] rowValues = new string[] { "\r\n" };
            string[] strLineArr = stream.Split(rowValues, StringSplitOptions.RemoveEmptyEntries);

            #region 循环取得条码等数据

            //存的都是一维数组
            String[] fields = null;
            bool hasIndex = false;
            string sindex = null;
            string[] dataArray = new[] { delimiter };
            #region 行循环
            for (int i = 0; i < strLineArr.Length; i++)
            {
                int first = strLineArr[i].IndexOf(delimiter);
                int last = strLineArr[i].LastIndexOf(delimiter);
                // A line needs at least two delimiters to carry an index. With ",", the line
                // "INV01,BC9,3" gives index "3" and is cut back to "INV01,BC9". In "A,B,C,D" only
                // "D" becomes the index and "C" is ignored. A line without a delimiter has first
                // and last both -1 and gets no index.
                if (first != last)
                {
                    hasIndex = true;
                    sindex = strLineArr[i].Substring(last + delimiter.Length);
                    strLineArr[i] = strLineArr[i].Substring(0, last);
                }
                else
                {
                    hasIndex = false;
                }

                // Split keeps empty fields, so "INV01," gives an empty bar code rather than
                // dropping the field.
                fields = strLineArr[i].Split(dataArray, StringSplitOptions.None);

                try
                {
                    //获取条码值
                    if (fields[0] != null&&fields[1] != null)
                    {
                        if (hasIndex)
                        {
                            // With user "U1", "INV01,BC9,3" yields "INV01##3U1BC9" and "INV01,BC9"
                            // yields "INV01U1BC9".
                            obj.Add(fields[0].Trim()+"##"+sindex.Trim() + UserID + fields[1].Trim());
                        }
                        else
                        {
                            obj.Add(fields[0].Trim() + UserID + fields[1].Trim());
                        }
                    }
                }
                catch (Exception)
                {
                    //未得到条码，但是得到行号
                    if (fields[0] != null)
                    {
                        // A line with no delimiter splits into one field, so reading fields[1]
                        // throws. That line is then recorded as code plus user, for example
                        // "INV01U1".
                        obj.Add(fields[0].Trim() + UserID);
                    }
                }
            }
            #endregion
            #endregion
            if(obj.Count>0)
            {
                return obj;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// The handler factory picks a handler from the exception and passes it this page.
        /// </summary>
        protected void HandleException(Exception e)
        {
            //业务异常处理
            ExceptionHandlerFactory.GetExceptionHandler(e).Handle(this);
        }
    }
}
