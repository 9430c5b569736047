namespace WebServiceGenericTool {
    using System.Drawing;
    using System.Windows.Forms;
    using System.Web.Services.Protocols;
    using System.Web.Services.Description;
    using System.Reflection;

    /// <summary>
    /// Object to hold a method line in a wide variety of ways.  This object creates the various UI
    /// controls.
    /// </summary>
    public class ListMethodInfo {
        public MethodInfo method;

        // The input data tab in a TAbControl
        public TabPage tabDataTab;
        public TabPage tabInputTab; // trace of input XML
        public TabPage tabOutputTab; // trace of output XML
        public TabPage tabDataOutputTab;

        public WebBrowser webBrowserInput;
        public WebBrowser webBrowserOutput;

        public ParameterInfo[] methodParams;
        public WebServParamContainer[] methodParamValues;

        // the main treeview on the tabDataTab
        public TreeView treeMainTree;
        private bool _Parsed;
        // graphical inserted interaction space on the tree.
        public InputBoxControl inputTextBox;

        // the result tree from the data sent.
        public TreeView treeDataOutputTree;

        public WebServUIContainer uiContainer;

        public ListMethodInfo(MethodInfo method) {
            // build and configure the editbox.
            this.inputTextBox = new InputBoxControl();
            this.inputTextBox.Location = new System.Drawing.Point(200, 150);
            this.inputTextBox.Name = "textBox1";
            // The edit box commits its text through ValueChanged, so each change is written
            // straight back to the selected node rather than waiting for focus to leave.
            this.inputTextBox.ValueChanged += new System.EventHandler(this.inputTextBox_Leave);
            this.inputTextBox.Visible = false;

            // build and configure each input tabpage
            this.method = method;
            this.tabDataTab = new System.Windows.Forms.TabPage();
            this.tabInputTab = new System.Windows.Forms.TabPage();
            this.webBrowserInput = new WebBrowser();
            this.tabOutputTab = new System.Windows.Forms.TabPage();
            this.webBrowserOutput = new WebBrowser();
            this.tabDataOutputTab = new System.Windows.Forms.TabPage();
            this.treeDataOutputTree = new System.Windows.Forms.TreeView();
            this.treeDataOutputTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeDataOutputTree.Location = new System.Drawing.Point(3, 3);
            this.treeDataOutputTree.Name = "treeDataOutputTree";

            
            // The image keys added here are the names tree nodes use to pick their icon, so
            // renaming a key breaks the icon on every node that uses it.
            this.treeDataOutputTree.ImageList = new ImageList();
            this.treeDataOutputTree.ImageList.Images.Add("Element", Properties.Resources.page);
            this.treeDataOutputTree.ImageList.Images.Add("Array", Properties.Resources.page_tag_red);
            this.treeDataOutputTree.ImageList.Images.Add("Container", Properties.Resources.page_tag_blue);


            this.tabDataOutputTab.Controls.Add(this.treeDataOutputTree);
            this.tabDataOutputTab.Name = "tabDataOutputTab";
            this.tabDataOutputTab.Padding = new System.Windows.Forms.Padding(3);
            this.tabDataOutputTab.Text = "Data Output";
            this.tabDataOutputTab.UseVisualStyleBackColor = true;

            this.treeMainTree = new System.Windows.Forms.TreeView();
            this.treeMainTree.CheckBoxes = true;
            this.treeMainTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeMainTree.Location = new System.Drawing.Point(3, 3);
            this.treeMainTree.Name = "treeMainTree";
            this.treeMainTree.Size = new System.Drawing.Size(533, 262);
            this.treeMainTree.TabIndex = 1;
            this.treeMainTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeMainTree_AfterSelect);
            this.treeMainTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeMainTree_AfterCheck);
            this.treeMainTree.Leave += new System.EventHandler(this.treeMainTree_Leave);
            this.treeMainTree.Enter += new System.EventHandler(this.treeMainTree_Enter);
            
            
            // the treeview shown for input
            this.treeMainTree.ImageList = new ImageList();
            this.treeMainTree.ImageList.Images.Add("Element", Properties.Resources.page);
            this.treeMainTree.ImageList.Images.Add("Array", Properties.Resources.page_tag_red);
            this.treeMainTree.ImageList.Images.Add("Parameter", Properties.Resources.page_next);
            this.treeMainTree.ImageList.Images.Add("ArrayElement", Properties.Resources.page_tag_blue);
            this.treeMainTree.ImageList.Images.Add("Container", Properties.Resources.page_tag_blue);
            this.treeMainTree.ImageList.Images.Add("ServWritableProp", Properties.Resources.icon_settings);
            this.treeMainTree.ImageList.Images.Add("ServHierarchyProp", Properties.Resources.icon_settings);

            this.treeMainTree.ShowNodeToolTips = true;
            // Keeping the selection visible after focus moves to the edit box shows which node is
            // being edited.
            this.treeMainTree.HideSelection = false;     

            this.treeMainTree.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeMainTree_BeforeCheck);
            // The edit box is added first, so it lies over the tree.
            this.tabDataTab.Controls.Add(this.inputTextBox);
            this.tabDataTab.Controls.Add(this.treeMainTree);
            this.tabDataTab.Location = new System.Drawing.Point(4, 22);
            this.tabDataTab.Name = "tabDataTab";
            this.tabDataTab.Padding = new System.Windows.Forms.Padding(3);
            this.tabDataTab.Size = new System.Drawing.Size(539, 268);
            this.tabDataTab.TabIndex = 0;
            this.tabDataTab.Text = "Data";
            this.tabDataTab.UseVisualStyleBackColor = true;

            this.tabInputTab.Controls.Add(webBrowserInput);
            this.tabInputTab.Location = new System.Drawing.Point(4, 22);
            this.tabInputTab.Name = "tabInputTab";
            this.tabInputTab.Padding = new System.Windows.Forms.Padding(3);
            this.tabInputTab.Size = new System.Drawing.Size(543, 249);
            this.tabInputTab.TabIndex = 1;
            this.tabInputTab.Text = "Input Tracing";
            this.tabInputTab.UseVisualStyleBackColor = true;

            this.webBrowserInput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowserInput.Location = new System.Drawing.Point(3, 3);
            this.webBrowserInput.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserInput.Name = "webBrowserInput";
            this.webBrowserInput.Size = new System.Drawing.Size(537, 243);
            this.webBrowserInput.TabIndex = 0;


            this.tabOutputTab.Controls.Add(webBrowserOutput);
            this.tabOutputTab.Location = new System.Drawing.Point(4, 22);
            this.tabOutputTab.Name = "tabOutputTab";
            this.tabOutputTab.Size = new System.Drawing.Size(543, 249);
            this.tabOutputTab.TabIndex = 2;
            this.tabOutputTab.Text = "Output Tracing";
            this.tabOutputTab.UseVisualStyleBackColor = true;

            this.webBrowserOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowserOutput.Location = new System.Drawing.Point(0, 0);
            this.webBrowserOutput.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserOutput.Name = "webBrowserOutput";
            this.webBrowserOutput.Size = new System.Drawing.Size(543, 249);
            this.webBrowserOutput.TabIndex = 0;            
        }

        /// <summary>
        /// The SOAP Action for this method if specified by the service.
        /// </summary>
        public string MethodSOAPAction {
            get {
                object attrib;
                // The document-style attribute is checked first, so a method that carries both
                // document and RPC attributes reports the document action.
                if((attrib = System.Attribute.GetCustomAttribute(method,
                        typeof(SoapDocumentMethodAttribute), false))
                    is SoapDocumentMethodAttribute) {
                    return ((SoapDocumentMethodAttribute)attrib).Action;
                }
                if((attrib = System.Attribute.GetCustomAttribute(method, typeof(SoapRpcMethodAttribute), false))
                    is SoapRpcMethodAttribute) {
                    return ((SoapRpcMethodAttribute)attrib).Action;
                }

                // A method with neither attribute yields an empty string, never null.
                return string.Empty;
            }
        }

        /// <summary>
        /// Prior to parsing the method is grayed out in the list.  It logically cannot be invoked until it has been
        /// parsed into UI controls.
        /// </summary>
        public bool Parsed {
            get {
                return this._Parsed;
            }
            set {
                this._Parsed = value;
            }
        }

        /// <summary>
        /// When you click on the active tree and it has a node, make the editbox visible.
        /// </summary>
        private void treeMainTree_Enter(object sender, System.EventArgs e) {
            if(this.treeMainTree.SelectedNode != null) {
                this.inputTextBox.Visible = true;

                refreshCanCopyButton();
            }
        }

        /// <summary>
        /// When focus is lost to the tree, no matter if it's to the editbox or a completely different part
        /// of the form, hide the editbox... unless the editbox has focus.
        /// </summary>
        private void treeMainTree_Leave(object sender, System.EventArgs e) {
            // Focus leaving the tree for the edit box must not hide it, or clicking into the box
            // would make it vanish before it could be typed into.
            if(!this.inputTextBox.Focused) {
                this.inputTextBox.Visible = false;
            }

            refreshCanCopyButton();
        }

        /// <summary>
        /// Write the editbox contents back to the node and hide the editbox.
        /// </summary>
        private void inputTextBox_Leave(object sender, System.EventArgs e) {
            WebServTreeNode node;
            // If the selected node is not a WebServTreeNode, nothing is written and the box stays
            // visible.
            if((node = this.treeMainTree.SelectedNode as WebServTreeNode) != null) {
                node.Value = this.inputTextBox.Text;
                this.inputTextBox.Visible = false;
            }
        }

        private void refreshCanCopyButton() {
            if(this.uiContainer != null && this.uiContainer.containerForm != null) {
                this.uiContainer.containerForm.raiseCanCopyNodesEvent();
            }
        }

        /// <summary>
        /// When you select a new node from the list, refresh the textbox and bring it 
        /// into editing mode.
        /// </summary>
        private void treeMainTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e) {
            
            try {
                // A node that is not a WebServTreeNode leaves newNode null, and the
                // NullReferenceException that follows is caught below and shown as an error.
                WebServTreeNode newNode = e.Node as WebServTreeNode;

                positionInputBox(newNode);
                this.inputTextBox.Text = newNode.Value == null ? "" : newNode.Value.ToString();
                this.inputTextBox.Label = newNode.NodeTitle;
                this.inputTextBox.ReadOnly = !newNode.Writable;
                this.inputTextBox.Clonable = newNode.Clonable;
                // This runs on every selection, so setCloneEventHandeler is called again each time
                // a node is selected.
                this.inputTextBox.setCloneEventHandeler(this.inputTextBox_Clone);

                refreshCanCopyButton();
            
                inputTextBox.showContent(newNode);

            }
            catch(System.Exception ex) {                
                Helper.displayError(ex);
            }
        }

        void inputTextBox_Clone(object sender, System.EventArgs e) {
            // This assumes uiContainer and its form are set; unlike refreshCanCopyButton, there is
            // no null check here.
            this.uiContainer.containerForm.copyNode();
        }

        /// <summary>
        /// Move the inputBox to a new position based on the position of the selected node.
        /// </summary>
        /// <param name="selectedNode"></param>
        private void positionInputBox(WebServTreeNode selectedNode) {
            int newPosX, newPosY;
            // The box sits 20 pixels right of the node's end and 30 below its bottom. For example,
            // a node at Left 40, Width 100, Top 60, Height 16 puts it at (160, 106).
            newPosX = selectedNode.Bounds.Left + selectedNode.Bounds.Width + 20;
            newPosY = selectedNode.Bounds.Top + selectedNode.Bounds.Height + 30;
            
            // in this case, the textBox is cut off below: move it above.
            if(newPosY + this.inputTextBox.Height > this.tabDataTab.Height) {
                // The same node flipped above gives Y = 60 - 16 - 30 = 14. Near the top of a short
                // tab this can go negative, because there is no lower bound.
                newPosY = selectedNode.Bounds.Top - selectedNode.Bounds.Height - 30;
            }


            this.inputTextBox.Location = new System.Drawing.Point(newPosX, newPosY);
        }

        // When a new node gets checked,
        // force it to be selected.
        private void treeMainTree_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e) {
            // set the member checked value
            ((WebServTreeNode)e.Node).setChecked(e.Node.Checked);

            // If this is a user-caused event, shuttle through the TreeView control
            if(e.Action != TreeViewAction.Unknown) {
                this.treeMainTree.SelectedNode = e.Node;

                // Checking a node checks every ancestor, so a value is never selected while its
                // container is left out. Unchecking leaves the ancestors as they are.
                checkAllParentNodes(e.Node);

                toggleChildNodes(e.Node as WebServTreeNode);
            }
        }

        private void checkAllParentNodes(System.Windows.Forms.TreeNode node) {
            TreeNode parent = node.Parent;
            if(node.Checked && parent != null) {
                parent.Checked = true;
                checkAllParentNodes(parent);
            }
        }

        private void toggleChildNodes(WebServTreeNode node) {
            foreach(WebServTreeNode iNode in node.Nodes) {
                // A node whose ShouldCancelUncheck is true forces all its children to stay checked
                // even when it is unchecked itself.
                iNode.Checked = node.ShouldCancelUncheck || node.Checked;
                toggleChildNodes(iNode);
            }
        }


        // this event handler cancels lower-level changes.
        private void treeMainTree_BeforeCheck(object sender, System.Windows.Forms.TreeViewCancelEventArgs e) {
            // Only user clicks are cancelled. Checks set from code are always allowed, so the
            // cascades can still change nodes whose ShouldCancelUncheck is true.
            e.Cancel = e.Action != TreeViewAction.Unknown && ((WebServTreeNode)e.Node).ShouldCancelUncheck;
        }

        public override string ToString() {
            // This text is what the method list shows for the item.
            if(this.method != null) {
                return method.Name;
            }
            return "[null]";
        }
    }
}
