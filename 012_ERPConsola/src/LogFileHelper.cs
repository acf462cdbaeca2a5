using System;
using System.Diagnostics;
using System.IO;

namespace ERP.Consola
{
    /// <summary>
    /// Process-wide static log. Only one log is open at a time, and a new BeginLog replaces the
    /// writer without closing the previous one.
    /// </summary>
    public class LogFileHelper
    {
        /// <summary>
        /// Guarda la ruta del archivo de log actual que se está llenando o usando
        /// </summary>
        public static string CurrentPathFileText;
        private static TextWriterTraceListener sw;

        static private bool CreateFileWithFolderIfNotExist(String FolderPath, String NameFile)
        {
            var fullpath = FolderPath + NameFile;
            try
            {                
                FileInfo fileinfo = new FileInfo(fullpath);                
                if (!fileinfo.Exists)
                {
                    DirectoryInfo dirinfo = new DirectoryInfo(FolderPath);
                    if (!dirinfo.Exists)
                    {
                        dirinfo.Create();
                    }
                }
                // Create truncates an existing file, so calling this on an existing path would
                // empty it.
                FileStream fs = fileinfo.Create();
                fs.Close();
                fs.Dispose();

                return true;
            }
            catch (Exception)
            {
                return false;
            }


        }

        /// <summary>
        /// Starts the Log file in an especified folder and generates the filename with the namelog received
        /// </summary>
        /// <param name="FolderPath">folderpath</param>
        /// <param name="namelog">name of the log</param>
        /// <returns>true whether the file has been created correctly, false whether the file couldnt be created</returns>
        static public bool BeginLog(String FolderPath, String namelog)
        {            
            String timestamp = DateTime.Now.ToString("MM_dd_yyyy_HH_mm_ss");
            // Names have one-second resolution. A second BeginLog with the same name within the
            // same second reuses the file.
            String NameFile = $"{namelog}_{Environment.MachineName}__{timestamp}.log";

            String fullpath = FolderPath + NameFile;
            if (new FileInfo(fullpath).Exists == false)
            {
                if (CreateFileWithFolderIfNotExist(FolderPath, NameFile) == false)
                {
                    return false;
                }               
            }                      
            
            CurrentPathFileText = fullpath;


            // OpenOrCreate does not truncate. Writing starts at offset 0 and overwrites any
            // existing content in place.
            FileStream FileStream1 = new FileStream(fullpath, FileMode.OpenOrCreate);
            if (FileStream1 != null)
            {                
                sw = new TextWriterTraceListener(FileStream1);
                
                // The listener is added to the global Trace.Listeners. Any Trace output elsewhere
                // in the process is also written into this file.
                Trace.Listeners.Add(sw);             
                return true;
            }
            return false;
        }
       
        static public void Write(string s)
        {
            // Writes before BeginLog, or after FinalizeLog, are dropped silently.
            if (sw == null)
                return;

            sw.Write(s);

        }        

        static public void WriteLine(string s = null)
        {
            // Both branches append CRLF. A null argument produces just an empty line.
            if (s == null)
                s += "\r\n";
            else
                s += "\r\n";

            Write(s);
        }


        static public void FinalizeLog()
        {
            if (sw == null)
                return;
            // Close flushes the buffered output to the file. Without it, the file read for the
            // email could be incomplete.
            sw.Close();
            sw.Dispose();
            sw = null;
        }
    }
}
