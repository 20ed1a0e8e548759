/*
 * Appends an exception's full text to errors.log in the working directory, creating it if absent,
 * then shows just its message.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace GarneTra.VBL10.Common
{
    public class ExceptionHandler
    {
        public ExceptionHandler()
        {
        }

        public static void Handle(Exception ex)
        {
            StreamWriter sw = File.AppendText("errors.log");
            sw.WriteLine(ex.ToString());
            sw.Close();
            MessageBox.Show(ex.Message, "Помилка програми");
        }
    }
}
