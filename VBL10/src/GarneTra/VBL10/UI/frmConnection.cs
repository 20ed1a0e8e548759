/*
 * A fixed dialog with no close box, holding a label and a progress bar that runs from 0 to 4;
 * callers move the bar through ValueProgress and leave the outcome in Result.
 */
using System.Windows.Forms;

namespace GarneTra.VBL10.UI
{
    /// <summary>
    /// Модальное окно "соединение с сервером", пока ClientClass в фоне опрашивает сервер
    /// </summary>
    public class frmConnection : Form
    {
        private Label lblConnection;
        private ProgressBar progressConnection;

        /// <summary>
        /// Ответ сервера: задается фоновым потоком, читается после ShowDialog
        /// </summary>
        public bool Result;

        /// <summary>
        /// Номер неудачной попытки (0..4)
        /// </summary>
        public int ValueProgress
        {
            get { return progressConnection.Value; }
            // ProgressBar rejects a value outside 0..4 with ArgumentOutOfRangeException, so a
            // fifth failure cannot be shown as 5.
            set { progressConnection.Value = value; }
        }

        public frmConnection()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblConnection = new System.Windows.Forms.Label();
            this.progressConnection = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblConnection
            // 
            this.lblConnection.Location = new System.Drawing.Point(12, 12);
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.Size = new System.Drawing.Size(296, 20);
            this.lblConnection.Text = "Зачекайте, йде з'єднання з сервером...";
            // 
            // progressConnection
            // 
            this.progressConnection.Location = new System.Drawing.Point(12, 40);
            this.progressConnection.Maximum = 4;
            this.progressConnection.Name = "progressConnection";
            this.progressConnection.Size = new System.Drawing.Size(296, 20);
            // 
            // frmConnection
            // 
            this.ClientSize = new System.Drawing.Size(320, 72);
            this.ControlBox = false;
            this.Controls.Add(this.progressConnection);
            this.Controls.Add(this.lblConnection);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "frmConnection";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "З'єднання з сервером";
            this.ResumeLayout(false);
        }
    }
}
