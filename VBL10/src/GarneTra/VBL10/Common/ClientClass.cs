using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using GarneTra.VBL10.UI;
using System.ComponentModel;
using System.Threading;

namespace GarneTra.VBL10.Common
{
    /// <summary>
    /// Делегат, нужнен для метода CloseDialog
    /// </summary>
    public delegate void CloseDialogDelegate();

    /// <summary>
    /// Структура для того, чтобы засунуть все нужное в бэккграудворкер.
    /// Надо так, потому что обычно туда можно совать только один параметр
    /// </summary>
    public struct DoWorkerStructure
    {
        /// <summary>
        /// Строка, которую надо отправить на сервер лицензий
        /// </summary>
        public string message;
        /// <summary>
        /// Нужно ли ждать ответа от процесса
        /// </summary>
        public bool isNeedAnswer;
    }

    /// <summary>
    /// Класс, который представляет собой клиент, умеющий слать на сервер запросы
    /// </summary>
    public class ClientClass
    {
        /// <summary>
        /// Сервер, к которому надо подключиться
        /// </summary>
        TcpClient server;
        /// <summary>
        /// Порт на сервере, через который идет общение
        /// </summary>
        int port;
        /// <summary>
        /// Поток подключения к серверу, из которого читаются данные и в который записываются
        /// </summary>
        NetworkStream connectionStream;


        /// <summary>
        /// Делегат, который закрывает диалоговое окно
        /// </summary>
        public CloseDialogDelegate closeDialogDelegate;
        
        /// <summary>
        /// Возвращает, либо задает IP адрес сервера
        /// </summary>
        public string IP
        {
            get { return ServerIP.ToString(); }
            set { ServerIP = IPAddress.Parse(value); }
        }

        /// <summary>
        /// Возвращает, либо задает порт, через который произодится обмен
        /// </summary>
        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        
        /// <summary>
        /// Задает и возвращает IP-адрес сервера контроля лицензий
        /// </summary>
        IPAddress ServerIP;
        
        /// <summary>
        /// Диалоговое окно соединения 
        /// </summary>
        frmConnection dialogConnection = new frmConnection();

        BackgroundWorker backgroundWorker = new BackgroundWorker(); // класс, который грузит сервер фоном

        public ClientClass()
        {
            server = new TcpClient();
            ServerIP = IPAddress.Parse("127.0.0.1");
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
            backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(backgroundWorker_ProgressChanged);
            _frmConnection = new frmConnection();
            closeDialogDelegate = new CloseDialogDelegate(CloseDialog);
        }

        /// <summary>
        /// Подключается к серверу
        /// </summary>
        /// <returns>Успех/неуспех подключения</returns>
        public bool Connect()
        {
            try
            {
                // A new TcpClient is made for every connect, because a TcpClient that has been
                // closed or has failed cannot connect again; the earlier one is closed first.
                server.Close();
                server = new TcpClient();
                server.Connect(ServerIP, port);
                connectionStream = new NetworkStream(server.Client);
                // A read waits at most 10 seconds (10000 ms) for the server before it throws.
                connectionStream.ReadTimeout = 10000;
                return true;
            }
            catch (Exception)
            {
                connectionStream = null;
                return false;
            }
        }

        /// <summary>
        /// Если сервер доступен, то возвращается строка "Юзай"
        /// </summary>
        /// <returns>Сигнал серверв</returns>
        public bool IsAvaliable(DoWorkerStructure message)
        {
            bool result = Send(message.message);
            if (!result) return false;

            // With no answer needed, a successful send counts as success. Otherwise only the exact
            // reply "Юзай" does, and an empty read never matches it.
            return message.isNeedAnswer ? Responce().Equals("Юзай") : true;
        }

        /// <summary>
        /// Читает ответ сервера
        /// </summary>
        /// <returns>Ответ сервера</returns>
        private string Responce()
        {
            byte[] readBuffer = new byte[1024];
            String responseData = "";
            Int32 bytes = 0;

            if (connectionStream == null)
                return string.Empty;

            try
            {
                // Reads 1024-byte chunks until no more data is waiting, so a reply sent in several
                // parts is joined; a part arriving after DataAvailable turns false is not read.
                do
                {
                    // Without the CanRead check the loop would call Read on a stream that can no
                    // longer be read; breaking returns what was collected so far, which may be
                    // empty.
                    if (!connectionStream.CanRead)
                        break;

                    bytes = connectionStream.Read(readBuffer, 0, readBuffer.Length);
                    responseData += Encoding.UTF8.GetString(readBuffer, 0, bytes);
                } while (connectionStream.DataAvailable);
            }
            catch (SocketException)
            {
                return responseData;
            }
            catch (Exception) { }
            return responseData;
        }

        /// <summary>
        /// Отправляет данные на сервер
        /// </summary>
        /// <param name="message">Строка, которая отправляется на сервер</param>
        /// <returns>Статус отправки</returns>
        private bool Send(string message)
        {
            // If the link has dropped, one reconnect is tried before sending; if it still fails,
            // false is returned and no exception is thrown.
            if (!server.Connected)
            {
                Connect();
            }

            if (server.Connected)
            {
                try
                {
                    byte[] sendData = Encoding.UTF8.GetBytes(message);
                    connectionStream.Write(sendData, 0, sendData.Length);
                    connectionStream.Flush();
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Метод, который проверяет, подключен ли сервер к процессу передачи данным
        /// </summary>
        /// <returns>Подключен ли сервер</returns>
        public bool IsConnected()
        {
            return server.Connected;
        }

        private static frmConnection _frmConnection = new frmConnection();

        /// <summary>
        /// Метод, который осуществляется в отдельном потоке
        /// </summary>
        /// <param name="sender">Ссылка, по которой можно достучаться до бэккграудВоркера. Не слушать.</param>
        /// <param name="e">Входящие параметры, которые нужны для работы</param>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // эта задержка нужна для того, чтобы прогрессбар начал "движение" после того, как диалоговое окно будет точно создано
            while (!_frmConnection.Created)
                Thread.Sleep(1);


                _frmConnection.Result = false;

                if (!IsConnected())
                    Connect();

                // Tries up to 5 times, one second apart, so the dialog waits about 5 seconds at
                // most. Progress reports 0 to 4 after each failed try.
                for (int i = 0; i < 5; i++)
                {
                    if (IsAvaliable((DoWorkerStructure)e.Argument))
                    {
                        _frmConnection.Result = true;
                        return;
                    }
                    else
                        backgroundWorker.ReportProgress(i);

                    Thread.Sleep(1000);
                }
           
        }

        /// <summary>
        /// Метод, который выполняется при закрытии диалогового окна
        /// </summary>
        /// <param name="sender">Ссылка, по которой можно достучаться до бэккграудВоркера. Не слушать.</param>
        /// <param name="e">Входящие параметры, которые нужны для работы</param>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            closeDialogDelegate();
        }

        /// <summary>
        /// Метод, который исполняется при увеличении прогреса в исполнении задачи
        /// </summary>
        /// <param name="sender">Ссылка, по которой можно достучаться до бэккграудВоркера. Не слушать.</param>
        /// <param name="e">Входящие параметры, которые нужны для работы</param>
        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            _frmConnection.ValueProgress = e.ProgressPercentage;
        }

        /// <summary>
        /// Метод, который предлагает пользователю попробовать еще раз для начатия процесса
        /// </summary>
        /// <param name="message">Строка, по которой будут гадать на кофейной гуще</param>
        public bool IsXmlAvailable(string message)
        {
            DoWorkerStructure structure;
            structure.message = message;
            structure.isNeedAnswer = true;
            // A new dialog is created on every call, because a form closed after ShowDialog is not
            // shown again; the worker reads the _frmConnection field, so it sees the new form.
            _frmConnection = new frmConnection();
            backgroundWorker.RunWorkerAsync(structure);
            // ShowDialog blocks until the worker finishes and CloseDialog closes the form, and
            // Result is read only after that.
            _frmConnection.ShowDialog();
            _frmConnection.Dispose();

            if (!_frmConnection.Result)
            {
                if (!backgroundWorker.IsBusy)
                    if (MessageBox.Show("Відсутній зв'язок з сервером, або сервер зайнятий\nСпробувати ще раз?", "Проблема зв'язку з сервером", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        return this.IsXmlAvailable(message);

                return false;
            }
            return true;
        }

        /// <summary>
        /// Отпускает файл, с которым работали
        /// </summary>
        /// <param name="resFile">Файл, который был получен для эксклюзивной работы с ним</param>
        public void EndUseXml(string resFile)
        {
            DoWorkerStructure structure;
            structure.message = resFile;
            structure.isNeedAnswer = false;
            _frmConnection = new frmConnection();
            // Release messages set isNeedAnswer to false, so a release counts as done once the
            // message is sent.
            backgroundWorker.RunWorkerAsync(structure);
            _frmConnection.ShowDialog();
            _frmConnection.Dispose();

            if (!_frmConnection.Result)
            {
                if (!backgroundWorker.IsBusy)
                    if (MessageBox.Show("Відсутній зв'язок з сервером, або сервер зайнятий\nСпробувати ще раз?", "Проблема зв'язку з сервером", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        this.EndUseXml(resFile);
            }
        }

        /// <summary>
        /// Метод, который закрывает диалоговое окно, если нету связу с сервером
        /// </summary>
        private void CloseDialog()
        {
            // RunWorkerCompleted may come on a thread other than the dialog's, so the close is
            // sent to the form's thread through Invoke.
            if (_frmConnection.InvokeRequired)
            {
                _frmConnection.Invoke(closeDialogDelegate);
                return;
            }
            _frmConnection.Close();
        }
    }
}
