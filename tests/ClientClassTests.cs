/*
 * Tests ClientClass against loopback listeners that Listen starts on a free port. Each listener
 * serves from a background thread: it accepts one connection, reads once per scripted reply and
 * appends everything read to a shared StringBuilder under its lock. Each test body runs inside
 * Ui.Run, and the retry case scripts a Yes answer with Ui.Script before the call that shows the
 * dialog.
 */
extern alias VBL;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GarneTra.VBL10.Common;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The client of the server that grants use of shared XML files. The listeners here only
    /// take what is sent; none of them grants use.
    /// </summary>
    public class ClientClassTests
    {
        /// <summary>
        /// A listener on this machine that keeps what it reads and answers each message with the
        /// next reply.
        /// </summary>
        static TcpListener Listen(StringBuilder received, params string[] replies)
        {
            // Port 0 lets the system pick a free port; Client reads it back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    var buffer = new byte[1024];
                    foreach (string reply in replies)
                    {
                        // One Read per reply assumes each message arrives whole; a closed
                        // connection reads 0 bytes and appends nothing.
                        int count = stream.Read(buffer, 0, buffer.Length);
                        lock (received) received.Append(Encoding.UTF8.GetString(buffer, 0, count));
                        byte[] answer = Encoding.UTF8.GetBytes(reply);
                        stream.Write(answer, 0, answer.Length);
                    }
                    // Holds the connection open for two seconds after the last reply, before the
                    // using block closes it.
                    Thread.Sleep(2000);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static ClientClass Client(TcpListener listener)
        {
            return new ClientClass { IP = IPAddress.Loopback.ToString(), Port = ((IPEndPoint)listener.LocalEndpoint).Port };
        }

        [Fact]
        public void ConnectFailsWithNoServer()
        {
            Ui.Run(() =>
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                ClientClass client = Client(listener);
                // Stopping the listener after taking its port leaves nothing listening there, so
                // the connection is refused.
                listener.Stop();
                Assert.False(client.Connect());
            });
        }

        [Fact]
        public void OnlyTheGrantingAnswerMakesTheFileAvailable()
        {
            Ui.Run(() =>
            {
                var received = new StringBuilder();
                ClientClass client = Client(Listen(received, "Ні"));
                Assert.True(client.Connect());
                // The reply "Ні" does not grant use, and the listener received exactly the message
                // text with nothing added.
                Assert.False(client.IsAvaliable(new DoWorkerStructure { message = "CanUse_users.xml", isNeedAnswer = true }));
                Assert.Equal("CanUse_users.xml", received.ToString());

                client = Client(Listen(new StringBuilder(), ""));
                // With isNeedAnswer false, the call reports the file available without a prior
                // Connect and despite an empty reply.
                Assert.True(client.IsAvaliable(new DoWorkerStructure { message = "EndUse_users.xml", isNeedAnswer = false }));
            });
        }

        [Fact]
        public void RetryThatTheServerGrantsMakesTheFileAvailable()
        {
            Ui.Run(() =>
            {
                // Five refusals and then a grant; the scripted Yes answers the dialog raised
                // during the call, which is expected to end true.
                TcpListener listener = Listen(new StringBuilder(), "Ні", "Ні", "Ні", "Ні", "Ні", "Юзай");
                var client = new VBL::GarneTra.VBL10.Common.ClientClass { IP = IPAddress.Loopback.ToString(), Port = ((IPEndPoint)listener.LocalEndpoint).Port };
                Ui.Script(Ui.Answer(DialogResult.Yes));
                Assert.True(client.IsXmlAvailable("CanUse_users.xml"));
            });
        }

        [Fact]
        public void EndUseXmlSendsTheReleaseWhileTheDialogShows()
        {
            Ui.Run(() =>
            {
                var received = new StringBuilder();
                Client(Listen(received, "")).EndUseXml("EndUse_users.xml");
                // received is locked because the listener thread appends to it.
                lock (received) Assert.Equal("EndUse_users.xml", received.ToString());
            });
        }
    }
}
