/*
 * Builds the main window in code and routes the tool strip commands to the selected service tab.
 * Service tabs are inserted before the HTTP tab, which stays last; each owns a WebServUIContainer
 * that calls back through refreshInvokeButton and raiseCanCopyNodesEvent. The tab switch handler
 * calls the same two methods, so the Invoke and Copy Node buttons follow the selected tab and tree
 * node. Invoking an operation relies on TraceExtension's files: the saved request and reply are
 * shown in the tab's browsers, and the request is copied into the HTTP tab, whose Send button
 * posts it through HTTPSender.
 */
using System;
using System.Drawing;
using System.IO;
using System.Web.Services.Protocols;
using System.Windows.Forms;

namespace WebServiceGenericTool
{
    /// <summary>
    /// The main window: a tool strip with the service address and the commands, one tab per loaded
    /// service and an HTTP tab that posts a raw body to any URL.
    /// </summary>
    public class fMainForm : Form
    {
        public ToolStrip toolStripMain;
        public ToolStripComboBox toolStripComboBoxAddress;
        public ToolStripButton toolStripButtonLoad;
        public ToolStripButton toolStripButtonNew;
        public ToolStripButton toolStripButtonInvoke;
        public ToolStripButton toolStripButtonCopyNode;
        public TabControl tabControlMain;

        // the HTTP tab
        public TabPage tabHTTP;
        public TextBox txtHTTPUrl;
        public TextBox txtHTTPContentType;
        public TextBox txtHTTPHeaders;
        public NumericUpDown numHTTPCodePage;
        public NumericUpDown numHTTPTimeOut;
        public TextBox txtHTTPBody;
        public Button btnHTTPSend;
        public TextBox txtHTTPOutput;
        public TreeView treeHTTPOutput;

        public fMainForm()
        {
            this.Text = "Web Service Generic Tool";
            this.Size = new Size(900, 650);

            // A combo box, since Mono lays a tool strip text box out with no width.
            this.toolStripComboBoxAddress = new ToolStripComboBox();
            this.toolStripComboBoxAddress.Name = "toolStripComboBoxAddress";
            this.toolStripComboBoxAddress.Width = 300;
            // The address box starts with the service saved by the last successful load.
            this.toolStripComboBoxAddress.Text = Properties.Settings.Default.TheService;
            this.toolStripButtonLoad = new ToolStripButton("Load", Properties.Resources.page_right, this.toolStripButtonLoad_Click);
            this.toolStripButtonNew = new ToolStripButton("New", Properties.Resources.New32, this.toolStripButtonNew_Click);
            this.toolStripButtonInvoke = new ToolStripButton("Invoke", Properties.Resources.page_next, this.toolStripButtonInvoke_Click);
            // Invoke and Copy Node start disabled and are enabled only through refreshInvokeButton
            // and raiseCanCopyNodesEvent.
            this.toolStripButtonInvoke.Enabled = false;
            this.toolStripButtonCopyNode = new ToolStripButton("Copy Node", Properties.Resources.page_tag_blue, this.toolStripButtonCopyNode_Click);
            this.toolStripButtonCopyNode.Enabled = false;
            this.toolStripMain = new ToolStrip();
            this.toolStripMain.Items.AddRange(new ToolStripItem[] {
                new ToolStripLabel("Service (WSDL URL or file):"), this.toolStripComboBoxAddress,
                this.toolStripButtonLoad, this.toolStripButtonNew, new ToolStripSeparator(),
                this.toolStripButtonInvoke, this.toolStripButtonCopyNode });

            this.tabControlMain = new TabControl();
            this.tabControlMain.Dock = DockStyle.Fill;
            this.tabControlMain.ImageList = new ImageList();
            this.tabControlMain.ImageList.Images.Add("New32", Properties.Resources.New32);
            this.tabControlMain.SelectedIndexChanged += new EventHandler(this.tabControlMain_SelectedIndexChanged);
            // The HTTP tab is added first so that newServiceTab has a tab to insert before; the
            // first service tab then comes before it and is selected.
            this.tabControlMain.TabPages.Add(buildHTTPTab());
            newServiceTab();

            this.Controls.Add(this.tabControlMain);
            // The tool strip is added after the tab control; docking is laid out from the last
            // added control, so the strip takes the top edge first and the tab control fills the
            // rest.
            this.Controls.Add(this.toolStripMain);
        }

        private TabPage buildHTTPTab()
        {
            this.tabHTTP = new TabPage("HTTP");
            this.txtHTTPUrl = new TextBox();
            this.txtHTTPContentType = new TextBox();
            this.txtHTTPContentType.Text = "text/xml";
            this.txtHTTPHeaders = new TextBox();
            this.txtHTTPHeaders.Multiline = true;
            this.numHTTPCodePage = new NumericUpDown();
            // Code pages range from 0 to 65535; the row label marks 0 as UTF-8.
            this.numHTTPCodePage.Maximum = 65535;
            this.numHTTPTimeOut = new NumericUpDown();
            // A maximum of int.MaxValue keeps the timeout within the int it is cast to on send; it
            // defaults to 100000 ms, that is 100 seconds.
            this.numHTTPTimeOut.Maximum = int.MaxValue;
            this.numHTTPTimeOut.Value = 100000;
            this.txtHTTPBody = new TextBox();
            this.txtHTTPBody.Multiline = true;
            this.txtHTTPBody.ScrollBars = ScrollBars.Both;
            this.btnHTTPSend = new Button();
            this.btnHTTPSend.Text = "Send";
            this.btnHTTPSend.Click += new EventHandler(this.btnHTTPSend_Click);
            this.txtHTTPOutput = new TextBox();
            this.txtHTTPOutput.Multiline = true;
            this.txtHTTPOutput.ReadOnly = true;
            this.txtHTTPOutput.ScrollBars = ScrollBars.Both;
            this.treeHTTPOutput = new TreeView();
            this.treeHTTPOutput.ImageList = new ImageList();
            this.treeHTTPOutput.ImageList.Images.Add("Element", Properties.Resources.page);
            this.treeHTTPOutput.ImageList.Images.Add("Attribute", Properties.Resources.page_tag_red);

            TableLayoutPanel table = new TableLayoutPanel();
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 2;
            // Labels take a fixed 150-pixel first column and the inputs fill the rest.
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            addHTTPRow(table, "URL", this.txtHTTPUrl, SizeType.Absolute, 26);
            addHTTPRow(table, "Content type", this.txtHTTPContentType, SizeType.Absolute, 26);
            addHTTPRow(table, "Headers (one a line)", this.txtHTTPHeaders, SizeType.Absolute, 60);
            addHTTPRow(table, "Code page (0 = UTF-8)", this.numHTTPCodePage, SizeType.Absolute, 26);
            addHTTPRow(table, "Timeout (ms)", this.numHTTPTimeOut, SizeType.Absolute, 26);
            // Body and Output each take half of the height left after the fixed rows.
            addHTTPRow(table, "Body", this.txtHTTPBody, SizeType.Percent, 50);
            addHTTPRow(table, "", this.btnHTTPSend, SizeType.Absolute, 30);
            SplitContainer output = new SplitContainer();
            output.Size = new Size(700, 200);
            output.SplitterDistance = 420;
            output.Panel1.Controls.Add(this.txtHTTPOutput);
            output.Panel2.Controls.Add(this.treeHTTPOutput);
            this.txtHTTPOutput.Dock = DockStyle.Fill;
            this.treeHTTPOutput.Dock = DockStyle.Fill;
            addHTTPRow(table, "Output", output, SizeType.Percent, 50);
            this.tabHTTP.Controls.Add(table);
            return this.tabHTTP;
        }

        private static void addHTTPRow(TableLayoutPanel table, string label, Control control, SizeType sizeType, float height)
        {
            Label labelControl = new Label();
            labelControl.Text = label;
            labelControl.Dock = DockStyle.Fill;
            // Buttons are docked left so that Send keeps its own width instead of stretching
            // across the column.
            control.Dock = control is Button ? DockStyle.Left : DockStyle.Fill;
            table.RowStyles.Add(new RowStyle(sizeType, height));
            // The row just added is at index Count - 1, e.g. the third call places its label and
            // control in row 2.
            table.Controls.Add(labelControl, 0, table.RowStyles.Count - 1);
            table.Controls.Add(control, 1, table.RowStyles.Count - 1);
        }

        /// <summary>
        /// Adds an empty service tab before the HTTP tab and selects it.
        /// </summary>
        private void newServiceTab()
        {
            WebServTabPage tab = new WebServTabPage();
            tab.Text = "New Service";
            tab.uiContainer = new WebServUIContainer(this);
            tab.Controls.Add(tab.uiContainer);
            // Inserting at the HTTP tab's index puts the new tab just before it, keeping HTTP
            // last.
            this.tabControlMain.TabPages.Insert(this.tabControlMain.TabPages.IndexOf(this.tabHTTP), tab);
            // Selecting the new tab raises SelectedIndexChanged when the index changes, which
            // refreshes both buttons.
            this.tabControlMain.SelectedTab = tab;
        }

        private WebServTabPage selectedServiceTab
        {
            // Null while the HTTP tab is selected, which turns the service commands off.
            get { return this.tabControlMain.SelectedTab as WebServTabPage; }
        }

        private WebServTreeNode selectedNode
        {
            get
            {
                // A null at any step (HTTP tab, no operation chosen, or no WebServTreeNode
                // selected) gives null.
                ListMethodInfo item = selectedServiceTab == null ? null : selectedServiceTab.uiContainer.selectedMethod;
                return item == null ? null : item.treeMainTree.SelectedNode as WebServTreeNode;
            }
        }

        /// <summary>
        /// Copy Node is enabled only while an array element is selected.
        /// </summary>
        public void raiseCanCopyNodesEvent()
        {
            this.toolStripButtonCopyNode.Enabled = selectedNode != null && selectedNode.Clonable;
        }

        public void refreshInvokeButton()
        {
            this.toolStripButtonInvoke.Enabled = selectedServiceTab != null && selectedServiceTab.Invokable;
        }

        /// <summary>
        /// Clones the selected array element and adds the copy after the array's other elements.
        /// </summary>
        public void copyNode()
        {
            WebServTreeNode node = selectedNode;
            if (node != null && node.Clonable)
            {
                node.Parent.Nodes.Add(node.doClone());
            }
        }

        private void tabControlMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            refreshInvokeButton();
            raiseCanCopyNodesEvent();
        }

        private void toolStripButtonLoad_Click(object sender, EventArgs e)
        {
            if (selectedServiceTab != null)
            {
                // The address is trimmed before loading.
                selectedServiceTab.loadWSDL(this.toolStripComboBoxAddress.Text.Trim());
                // A load replaces the operation list, so the Invoke button is refreshed straight
                // away.
                refreshInvokeButton();
            }
        }

        private void toolStripButtonNew_Click(object sender, EventArgs e)
        {
            newServiceTab();
        }

        private void toolStripButtonCopyNode_Click(object sender, EventArgs e)
        {
            copyNode();
        }

        /// <summary>
        /// Calls the selected operation, shows the traced request and reply, and puts the call into
        /// the HTTP tab so that it can be edited and sent again.
        /// </summary>
        private void toolStripButtonInvoke_Click(object sender, EventArgs e)
        {
            WebServTabPage tab = selectedServiceTab;
            if (tab == null || !tab.Invokable)
            {
                return;
            }
            tab.uiContainer.invokeMethod();
            // Each call deletes and then rewrites the trace files, so the browsers show this
            // call's request and reply.
            tab.navigateBrowser(TraceExtension.InputFile, WebServTabPage.BrowserType.Input);
            tab.navigateBrowser(TraceExtension.OutputFile, WebServTabPage.BrowserType.Output);
            // The request file exists only if this call serialized a request; otherwise the HTTP
            // tab keeps its earlier content.
            if (File.Exists(TraceExtension.InputFile))
            {
                // The cast holds because loadWSDL only instantiates a type assignable to
                // SoapHttpClientProtocol.
                this.txtHTTPUrl.Text = ((SoapHttpClientProtocol)tab.uiContainer.serviceObj).Url;
                this.txtHTTPContentType.Text = "text/xml";
                // A single header line carries the operation's SOAP action, e.g. SOAPAction:
                // followed by the value of MethodSOAPAction.
                this.txtHTTPHeaders.Text = "SOAPAction: " + tab.uiContainer.selectedMethod.MethodSOAPAction;
                this.txtHTTPBody.Text = File.ReadAllText(TraceExtension.InputFile);
            }
        }

        private void btnHTTPSend_Click(object sender, EventArgs e)
        {
            // Lines splits the headers box so that each line is one header; both numeric values
            // are cast to int for the sender.
            HTTPSender.doSend(this.txtHTTPUrl.Text, this.txtHTTPContentType.Text, this.txtHTTPHeaders.Lines,
                this.txtHTTPBody.Text, this.txtHTTPOutput, this.treeHTTPOutput,
                (int)this.numHTTPCodePage.Value, (int)this.numHTTPTimeOut.Value);
        }
    }
}
