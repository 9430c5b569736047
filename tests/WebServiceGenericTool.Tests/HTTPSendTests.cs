/*
 * Tests the HTTP tab, which holds the raw SOAP request of the last call made through the typed
 * tree and can post it again. The first two tests invoke Add with 3 and 5 so that the tab has a
 * URL, headers and body, then press Send and check the text output and the reply tree. The last
 * test has no service behind it: a local HttpListener takes the request so that its Content-Type
 * header can be read.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using WebServiceGenericTool;
using Xunit;

namespace WebServiceGenericTool.Tests
{
    public class HTTPSendTests
    {
        /// <summary>
        /// Invokes Add with 3 and 5, which puts that call into the HTTP tab, and shows that tab.
        /// </summary>
        private static fMainForm invokeAddAndShowHTTPTab()
        {
            fMainForm form = TestSupport.startForm();
            TestSupport.invokeAdd(form);
            form.tabControlMain.SelectedTab = form.tabHTTP;
            return form;
        }

        [Fact]
        public void sendPostsTheEditedRequestAndShowsTheReply()
        {
            fMainForm form = invokeAddAndShowHTTPTab();
            // Changing a from 3 to 30 proves that the edited body, not the earlier call, is what
            // is sent: Add then returns 30 + 5 = 35 instead of 8.
            form.txtHTTPBody.Text = form.txtHTTPBody.Text.Replace("<a>3</a>", "<a>30</a>");

            form.btnHTTPSend.PerformClick();

            Assert.Contains("Content-Type", form.txtHTTPOutput.Text);
            Assert.Contains("<AddResult>35</AddResult>", form.txtHTTPOutput.Text);
            // The reply is parsed into a tree whose root is the SOAP Envelope, and each leaf reads
            // "name : value".
            TreeNode envelope = form.treeHTTPOutput.Nodes[0];
            Assert.Equal("Envelope", envelope.Text);
            Assert.Contains("AddResult : 35", flatten(envelope.Nodes).Select(n => n.Text));
        }

        [Fact]
        public void aCodePageThatDoesNotExistSendsNothing()
        {
            fMainForm form = invokeAddAndShowHTTPTab();
            form.numHTTPCodePage.Value = 1;

            // catchMessage closes the box that reports the bad code page and returns its text, so
            // the click does not block.
            string message = TestSupport.catchMessage(() => form.btnHTTPSend.PerformClick());

            Assert.NotNull(message);
            // Neither output changes, so no reply was shown for that click.
            Assert.Equal("", form.txtHTTPOutput.Text);
            Assert.Empty(form.treeHTTPOutput.Nodes);
        }

        [Fact]
        public void aCodePageIsNamedByItsOwnCharset()
        {
            fMainForm form = TestSupport.startForm();
            form.tabControlMain.SelectedTab = form.tabHTTP;
            // Binding to port 0 lets the system choose a free port, which is released again so
            // that HttpListener can take it.
            TcpListener freePort = new TcpListener(IPAddress.Loopback, 0);
            freePort.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)freePort.LocalEndpoint).Port + "/";
            freePort.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // The continuation runs when the tool's request arrives; closing the response gives
            // the Send a reply to return.
            Task<string> received = listener.GetContextAsync().ContinueWith(t =>
            {
                t.Result.Response.Close();
                return t.Result.Request.ContentType;
            });
            form.txtHTTPUrl.Text = url;
            // 65001 is the UTF-8 code page, and the header is expected to carry its web name,
            // utf-8.
            form.numHTTPCodePage.Value = 65001;

            form.btnHTTPSend.PerformClick();

            listener.Stop();
            // received.Result waits for the continuation, so the header has been read before it is
            // compared.
            Assert.Equal("text/xml; charset=utf-8", received.Result);
        }

        /// <summary>
        /// Lists every node depth-first, parents before children, so that a leaf can be found at
        /// any depth.
        /// </summary>
        private static TreeNode[] flatten(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(flatten(n.Nodes))).ToArray();
        }
    }
}
