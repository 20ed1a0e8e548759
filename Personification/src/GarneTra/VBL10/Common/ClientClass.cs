/*
 * Sends UTF-8 text messages to a TCP server for a WinForms client and can wait for a fixed reply,
 * retrying in the background while a modal progress dialog is shown. IsXmlAvailable and EndUseXml
 * each start the BackgroundWorker with a DoWorkerStructure and then block in ShowDialog on the
 * shared static _frmConnection. DoWork makes up to five attempts through IsAvaliable, Send and
 * Responce, and stores the outcome in the form's Result. On completion, CloseDialog closes the
 * form on its UI thread. The caller then reads Result and may ask the user whether to retry.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace GarneTra.VBL10.Common
{
    public class ClientClass
    {
        /// <summary>
        /// The setter uses IPAddress.Parse, so text that is not a valid address throws
        /// FormatException and leaves the previous address in place.
        /// </summary>
        public string IP
        {
            get { return this.ServerIP.ToString(); }
            set { this.ServerIP = IPAddress.Parse(value); }
        }

        private int port;
        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        private UI.frmConnection dialogConnection = new UI.frmConnection();

        private TcpClient server = null;
        private IPAddress ServerIP = null;
        private NetworkStream connectionStream = null;
        private System.ComponentModel.BackgroundWorker backgroundWorker = new System.ComponentModel.BackgroundWorker();

        public CloseDialogDelegate closeDialogDelegate = null;
        public ClientClass()
        {
            // Defaults to loopback; the port stays 0 until Port is set.
            server = new TcpClient();
            ServerIP = IPAddress.Parse("127.0.0.1");

            backgroundWorker.WorkerReportsProgress = true; 
            backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
            backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(backgroundWorker_ProgressChanged);
            _frmConnection = new UI.frmConnection();
            closeDialogDelegate = new CloseDialogDelegate(this.CloseDialog);
        }
         /// <summary>
         /// Closes the previous client first because a closed TcpClient cannot be reconnected. On
         /// any failure it nulls the stream, so Responce then returns an empty string.
         /// </summary>
         public bool Connect()
        {
            try
            {
                server.Close();
                server = new TcpClient();
                server.Connect(ServerIP, port);

                connectionStream = new NetworkStream(server.Client);
                // A Read that waits 10 seconds without data throws, and Responce's general catch
                // then returns whatever text it has gathered so far.
                connectionStream.ReadTimeout = 10000; // 10 секунд

                return true;
            }
            catch (Exception e)
            {
                connectionStream = null;
                return false;
            }
        }

        public void Disconnect()
        {
        }

         /// <summary>
         /// Returns false when sending fails. If a reply is needed, it returns true only when the
         /// whole reply equals the fixed string exactly, so a partial or timed-out read counts as
         /// unavailable.
         /// </summary>
         public bool IsAvaliable(DoWorkerStructure  message)
         {
             if (!Send(message.message)) return false;
             if (message.isNeedAnswer)
                 return Responce() == "Юзай";            
             return true;             
         }
         /// <summary>
         /// Reads in 1024-byte chunks and stops as soon as no more bytes are already buffered, so
         /// only what has arrived by then is returned.
         /// </summary>
         private string Responce()
         {
             byte[] buffer = new byte[1024];
             string message = "";
             int length = 0;
             if (connectionStream == null) return string.Empty;
             try
             {
                 do
                 {
                     if (!connectionStream.CanRead)
                     {
                         break;
                     }

                     length = connectionStream.Read(buffer, 0, buffer.Length);
                     message += Encoding.UTF8.GetString(buffer, 0, length);
                 }
                 while (connectionStream.DataAvailable);
             }
             catch (System.Net.Sockets.SocketException e)
             {
                 return message;
             }
             catch (Exception)
             {
             }
             return message;

         }
         /// <summary>
         /// Reconnects lazily when the client is not connected, and returns false if that connect
         /// fails or the write throws.
         /// </summary>
         private bool Send(string message)
         {
             if (!server.Connected)
                 Connect();
             if (server.Connected)
             {
                 try
                 {
                     byte[] data = Encoding.UTF8.GetBytes(message);
                     connectionStream.Write(data, 0, data.Length);
                     connectionStream.Flush();
                 }
                 catch (Exception e)
                 {
                     return false;
                 }
             }
             else return false;
             return true;
         }

         public bool IsConnected()
         {
             return server.Connected ;
         }
         private static UI.frmConnection _frmConnection = new UI.frmConnection();
        /// <summary>
        /// Spins until ShowDialog has created the form, so that Result and the later Close act on a
        /// live dialog.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
         {
            while (!_frmConnection.Created)
            {
                System.Threading.Thread.Sleep(1);
            }
             _frmConnection.Result = false;
             if (!IsConnected())
                 Connect();
             int i = 0;
             // Each failed attempt reports its index and waits one second. For example, five
             // failures report 0 to 4 and take about five seconds plus any read timeouts.
             while (i < 5)
             {
                 if (IsAvaliable((DoWorkerStructure)e.Argument))
                 {
                     _frmConnection.Result = true;
                     return;
                 }
                 backgroundWorker.ReportProgress(i);
                 System.Threading.Thread.Sleep(1000);
                 i++;
             }
         }

        /// <summary>
        /// Runs after DoWork returns, whether it succeeded or not, and closes the dialog that
        /// unblocks the caller's ShowDialog.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
         {
             closeDialogDelegate.Invoke(); 
         }
        private void backgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
         {
             // The value is the attempt index from 0 to 4, not a percentage.
             _frmConnection.ValueProgress = e.ProgressPercentage;
         }
        public bool IsXmlAvailable(string message)
         {
             DoWorkerStructure arg;
             arg.message = message;
             arg.isNeedAnswer = true;
            // A new form is created for each call. RunWorkerAsync throws InvalidOperationException
            // if a previous run is still busy.
            _frmConnection =  new UI.frmConnection();
             backgroundWorker.RunWorkerAsync(arg);
             _frmConnection.ShowDialog();
             _frmConnection.Dispose();
             if (!_frmConnection.Result)
             {
                 // The retry prompt appears only once the worker has finished. Answering Yes
                 // repeats the whole sequence recursively.
                 if (!backgroundWorker.IsBusy)
                     if (MessageBox.Show("Відсутній зв'язок з сервером, або сервер зайнятий\nСпробувати ще раз?", "Проблема зв'язку з сервером", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                     {
                         return IsXmlAvailable(message);
                     }
                 return false;
             }
             else return true;
         }
        /// <summary>
        /// Follows the same flow as IsXmlAvailable but asks for no reply, so success only means the
        /// message was written. The caller gets no result.
        /// </summary>
        public void EndUseXml(string resFile)
        {
            DoWorkerStructure arg;
            arg.message = resFile;
            arg.isNeedAnswer = false;
            _frmConnection = new UI.frmConnection();
            backgroundWorker.RunWorkerAsync(arg);
            _frmConnection.ShowDialog();
            _frmConnection.Dispose();
            if (!_frmConnection.Result)
            {
                if (!backgroundWorker.IsBusy)
                    if (MessageBox.Show("Відсутній зв'язок з сервером, або сервер зайнятий\nСпробувати ще раз?", "Проблема зв'язку з сервером", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        EndUseXml(resFile);
                    }
            }
        }
        /// <summary>
        /// When called from the worker side, it re-enters itself through Invoke on the form's
        /// thread, then closes the form there.
        /// </summary>
        private void CloseDialog()
        {
            if (_frmConnection.InvokeRequired)
                _frmConnection.Invoke(closeDialogDelegate);
            else
            {
                _frmConnection.Close();
            }
        }
    }
    /// <summary>
    /// The worker argument: the text to send and whether a reply must be checked.
    /// </summary>
    public struct DoWorkerStructure
     {
         public string message;
         public bool isNeedAnswer;
     }
    public delegate void CloseDialogDelegate();

}
