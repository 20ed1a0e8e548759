using System;
using System.IO;
using System.Resources;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Windows.Forms;
using GarneTra.VBL10.UI;

namespace GarneTra.VBL10.ObjectModel
{
    /// <summary>
    /// Описывает типы уроков в программе
    /// </summary>
    public enum LessonTypes
    {
        Section,
        SystemLesson,
        UserLesson
    }

    // Вспомогательные классы для хранения информации

    internal abstract class Document
    {
        protected string topicFile;

        public virtual void ProcessDocument()
        {
            throw new Exception("Нет обработчика метода ProcessDocument() для данного типа документа");
        }

        public string TopicFile
        {
            get { return topicFile; }
        }
    }

    internal class CopybookDocument : Document
    {
        public CopybookDocument()
        {
            topicFile = "users.xml";
        }

        public override void ProcessDocument()
        {
            base.ProcessDocument();
        }
        //метод поиска файла закладок с учетом логина
        public string GetUserCopybookPath(string userclass, string username)
        {
            return (frmMain.RegistryPath + frmMain.CopybookPath + "Copybooks\\"
                    + userclass + "\\" + username + "_Copybook\\");
        }

        // метод для cохранения данных о ответе учащегося в XML-файле
        public void SaveAns(string sFile, string sAns)
        {
            // This path has an extra "\\" before Copybooks, unlike GetUserCopybookPath, and
            // Windows treats the doubled separator as a single one. The swf folder must already
            // exist, or CreateText throws.
            string f = frmMain.RegistryPath + frmMain.CopybookPath + "\\Copybooks\\" + frmMain.Class + "\\" + frmMain.user
                       + "_Copybook\\swf\\" + sFile;
            // CreateText overwrites any earlier answer in the file. Because the writer is disposed
            // in finally, the file is closed even when Replace or Write throws.
            StreamWriter SWF = File.CreateText(f);
            try
            {
                // Only "%20" is turned back into a space; all other escape codes are written as
                // they stand.
                sAns = sAns.Replace("%20", " ");
                SWF.Write(sAns);
            }
            finally
            {
                if (SWF != null) SWF.Dispose();
            }
        }
    }
}
