/*
 * Logs messages by handing them to the UIP base exception log manager. Private helpers derive a
 * log file's folder and create that folder and an empty file when they are missing.
 */
using System;
using System.IO;
using Ufida.T.UIP.Base;

public class UIPLogManager
{
    private static string logFileName;

    public UIPLogManager() 
    { 
    }

    /**
     * 记录日志
     * @param msg 日志信息 
     */
    public static void Log(String msg)
    {
        Ufida.T.UIP.Base.ExceptionHandler.UIPExcLogManager.AddLog(msg);
    }

    private static void CreateFile(String fileName)
    {
        FileStream fileOut = new FileStream(fileName, FileMode.Create);
        fileOut.Close();
    }

    /// <summary>
    /// Creates the folder before the file, since opening a FileStream in a directory that does not
    /// exist throws.
    /// </summary>
    private static void checkFile(String logFile)
    {

        String filePath = getPath(logFile);
        if (!System.IO.Directory.Exists(filePath))
        {
            System.IO.Directory.CreateDirectory(filePath);
        }
        if (!File.Exists(logFile))
        {
            CreateFile(logFile);
        }
    }

    private static String getPath(String fileName)
    {
        if (fileName == null)
        {
            return null;
        }
        int index = -1;
        if (index == -1)
        {
            index = fileName.LastIndexOf('/');
        }
        if (index == -1)
        {
            index = fileName.LastIndexOf("//");
        }
        if (index == -1)
        {
            index = fileName.LastIndexOf('\\');
        }
        string path = null;
        if (index != -1)
        {
            path = fileName.Substring(0, index);
        }
        return path;
    }

}
