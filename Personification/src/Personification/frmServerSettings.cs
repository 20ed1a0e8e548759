/*
 * Dialog for a server address and port: IPComp and PortComp read and write the two text boxes
 * directly, and OK or Cancel set DialogResult, bound to Enter and Esc as well.
 */
using System.Windows.Forms;

namespace Personification
{
	/// <summary>
	/// Address of the server, or "(local)", and its port.
	/// </summary>
	public class frmServerSettings : Form
	{
		private Label lblIP;
		private TextBox txtIP;
		private Label lblPort;
		private TextBox txtPort;
		private Button btnOK;
		private Button btnCancel;

		public string IPComp
		{
			get { return txtIP.Text; }
			set { txtIP.Text = value; }
		}

		public string PortComp
		{
			get { return txtPort.Text; }
			set { txtPort.Text = value; }
		}

		public frmServerSettings()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.lblIP = new System.Windows.Forms.Label();
			this.txtIP = new System.Windows.Forms.TextBox();
			this.lblPort = new System.Windows.Forms.Label();
			this.txtPort = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblIP
			// 
			this.lblIP.Location = new System.Drawing.Point(12, 15);
			this.lblIP.Name = "lblIP";
			this.lblIP.Size = new System.Drawing.Size(100, 20);
			this.lblIP.Text = "Адреса сервера";
			// 
			// txtIP
			// 
			this.txtIP.Location = new System.Drawing.Point(118, 12);
			this.txtIP.Name = "txtIP";
			this.txtIP.Size = new System.Drawing.Size(150, 20);
			// 
			// lblPort
			// 
			this.lblPort.Location = new System.Drawing.Point(12, 41);
			this.lblPort.Name = "lblPort";
			this.lblPort.Size = new System.Drawing.Size(100, 20);
			this.lblPort.Text = "Порт";
			// 
			// txtPort
			// 
			this.txtPort.Location = new System.Drawing.Point(118, 38);
			this.txtPort.Name = "txtPort";
			this.txtPort.Size = new System.Drawing.Size(150, 20);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(112, 70);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(193, 70);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Text = "Скасувати";
			// 
			// frmServerSettings
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(280, 105);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtPort);
			this.Controls.Add(this.lblPort);
			this.Controls.Add(this.txtIP);
			this.Controls.Add(this.lblIP);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmServerSettings";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Налаштування сервера";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
