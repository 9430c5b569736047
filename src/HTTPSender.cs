/*
 * Posts a text body to a URL and shows the reply. doSend builds an HttpWebRequest with parsed
 * custom headers, an optional code page and a timeout, writes the encoded body, and passes the
 * response to writeResponse. writeResponse puts the reply headers and body in the output box and,
 * when a tree is given, lets tryParseXML turn an XML body into nodes, which iterateXMLNodes fills
 * recursively. An error reply from the server is still written as text but is not parsed into the
 * tree.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Xml;
namespace WebServiceGenericTool
{
    class HTTPSender
    {
        /// <summary>
        /// pCodePage 0 keeps UTF-8 and leaves the content type as given. pTimeOut goes to
        /// HttpWebRequest.Timeout, which counts milliseconds. The output box is cleared first, so a
        /// send that fails before any reply leaves it empty.
        /// </summary>
        public static void doSend(
            string sURL, 
            string sContentType,
            string[] sCustomHeaders,
            string sMainContent, 
            TextBox txtOutputBox,
            TreeView pTree,
            int pCodePage,
            int pTimeOut)
        {
            try
            {
                txtOutputBox.Text = "";
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(sURL);
                request.ContentType = sContentType;
                request.Method = "POST";
                // Each header line is split at its first colon and kept only when that colon is
                // neither the first nor the last character. "SOAPAction: urn:a:b" gives the name
                // "SOAPAction" and the value "urn:a:b". "X-Id:" and ":x" are skipped.
                foreach (string sHeader in sCustomHeaders)
                {
                    int iIndex = sHeader.IndexOf(':');
                    if (iIndex > 0 && iIndex < (sHeader.Length - 1))
                    {
                        String headerName = sHeader.Substring(0, iIndex).Trim();
                        String headerValue = sHeader.Substring(iIndex + 1).Trim();
                        request.Headers.Add(headerName, headerValue);
                    }
                }
                Encoding encoding = Encoding.UTF8;
                if (pCodePage != 0)
                {
                    try
                    {
                        // GetEncoding throws for an unknown code page. The catch below shows the
                        // error and returns before any request stream is opened.
                        encoding = Encoding.GetEncoding(pCodePage);
                        if (encoding.CodePage != pCodePage) //Sometimes windows translates inavlid codepage to codepage=1200. 
                        {
                            throw new Exception("Codepage is not supported");
                        }
                        // A charset is added only when the caller has not set one. For example,
                        // code page 1252 with "text/xml" gives "text/xml; charset=windows-1252",
                        // and 65001 gives "text/xml; charset=utf-8".
                        if (sContentType.IndexOf("charset=", StringComparison.OrdinalIgnoreCase) < 0)
                        {
                            sContentType = String.Format("{0}; charset={1}",sContentType, encoding.WebName);
                            request.ContentType = sContentType;
                        }
                    }
                    catch (Exception e)
                    {
                        Helper.displayError(e);
                        return;
                    }
                }

                request.Timeout = pTimeOut;

                byte[] contentbuff = encoding.GetBytes(sMainContent);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(contentbuff,0,contentbuff.Length);
                    stream.Close();
                    {
                        WebResponse response = request.GetResponse();
                        writeResponse(response, txtOutputBox, pTree);
                    }
                }
            }
            catch (WebException e)
            {
                // e.Response is null when no reply arrived, for example on a timeout or a failed
                // connection. The tree is passed as null, so an error reply such as a SOAP fault
                // appears only as text.
                writeResponse(e.Response, txtOutputBox, null);
                Helper.displayError(e);
            }
            catch (Exception e)
            {
                Helper.displayError(e);
            }
        }

        private static void writeResponse(WebResponse response, TextBox txtOutputBox, TreeView pTree)
        {
            Stream tWebSReader = null;
            StreamReader reader = null;
            try
            {
                tWebSReader = response.GetResponseStream();
                // A StreamReader without an encoding reads UTF-8 unless the body starts with a
                // byte order mark. The charset in the reply's content type is not used.
                reader = new StreamReader(tWebSReader);
                string st = reader.ReadToEnd();
                StringBuilder sb = new StringBuilder();
                foreach (string str in response.Headers)
                {
                    sb.Append(String.Format("{0} : {1}",str, response.Headers[str])).Append("\r\n");
                }
                sb.Append("\r\n");
                sb.Append(st);
                // XML parse errors are swallowed so that a body that is not XML is still shown as
                // text.
                try
                {
                    tryParseXML(st, pTree);
                }
                catch (Exception ) { }
                txtOutputBox.Text = sb.ToString();
            }
            catch (Exception e)
            {
                // A missing reply (null) has its error shown by the caller.
                Helper.displayError(e, typeof(NullReferenceException));
            }
            finally
            {
                if (tWebSReader != null)
                    tWebSReader.Close();
                if (reader != null)
                {
                    reader.Close();
                }
            }

        }

        private static void tryParseXML(string sXMLContent, TreeView pTree)
        {
            if (pTree == null)
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            // A null resolver stops LoadXml from fetching external DTDs or entities named in the
            // reply.
            doc.XmlResolver = null;
            doc.LoadXml(sXMLContent);
            // LoadXml rejects a document without a root element, so DocumentElement is set here.
            // LocalName drops any prefix, so soap:Envelope shows as Envelope.
            TreeNode treeNode = pTree.Nodes.Add(doc.DocumentElement.LocalName);
            treeNode.ImageKey = "Element";
            treeNode.SelectedImageKey = "Element";
            // The document's children are the root element plus any declaration or comment, and
            // those have no children. So the root's child elements end up under treeNode, and the
            // root's own attributes are never added.
            foreach (XmlNode node in doc.ChildNodes)
            {
                iterateXMLNodes(node, treeNode);
            }
        }

        private static void iterateXMLNodes(XmlNode pNode, TreeNode pParentNode)
        {
            foreach (XmlNode node in pNode.ChildNodes)
            {
                switch (node.NodeType)
                {
                    case XmlNodeType.Element:
                        // The count covers all child nodes, text and comments included.
                        // <a><b/><c/></a> is labelled "a (2)". <n>5</n> has one child, so it gets
                        // no count and becomes "n : 5" once its text is appended.
                        TreeNode tn = new TreeNode(node.LocalName + 
                            (node.ChildNodes.Count > 1 ? string.Format(" ({0})" , node.ChildNodes.Count) : ""));
                        tn.ImageKey = "Element";
                        tn.SelectedImageKey = "Element";
                        pParentNode.Nodes.Add(tn);


                        foreach (XmlAttribute attr in node.Attributes)
                        {
                            TreeNode tnAttr = new TreeNode(
                                String.Format("{0} : {1}",
                                attr.LocalName, attr.Value));
                            tnAttr.ImageKey = "Attribute";
                            tnAttr.SelectedImageKey = "Attribute";
                            tn.Nodes.Add(tnAttr);
                        }

                        iterateXMLNodes(node, tn);
                        break;
                    case XmlNodeType.Text:
                        pParentNode.Text = pParentNode.Text + " : " + node.Value;
                        break;
                }
            }

        }
    }
}
