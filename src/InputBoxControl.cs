/*
 * Edits one node value in a small panel that shows either a multi-line text box or, for enum-typed
 * nodes, a list of the enum's names over the same area. Any edit marks the panel changed: it adds
 * an asterisk to the label and enables the Save items. Saving, or leaving the control, raises
 * ValueChanged. Save also starts a timer that hides the panel a few seconds later. The Copy Node
 * button raises the one handler given to setCloneEventHandeler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace WebServiceGenericTool
{
    public partial class InputBoxControl : UserControl
    {
        /// <summary>
        /// The list box copies the text box's place, border, anchor and size so that either can
        /// stand in for the other. showContent later removes whichever one is not needed. Both edit
        /// events share one handler.
        /// </summary>
        public InputBoxControl()
        {
            InitializeComponent();
            listBoxEnumNames.Location = txtInputTextBox.Location;
            listBoxEnumNames.BorderStyle = txtInputTextBox.BorderStyle;
            listBoxEnumNames.Anchor = txtInputTextBox.Anchor;
            listBoxEnumNames.Size = txtInputTextBox.Size;
            this.Controls.Add(listBoxEnumNames);
            this.SetStyle(ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor , true);
            this.Leave += new EventHandler(onValueChanged);
            this.txtInputTextBox.TextChanged += new EventHandler(txtInputTextBox_TextChanged);
            this.listBoxEnumNames.SelectedIndexChanged += new EventHandler(txtInputTextBox_TextChanged);
            this.timer1.Tick += new EventHandler(timer1_Tick);
            this.timer1.Interval = 1000;
            this.SetStyle(ControlStyles.Selectable, true);
        }

        /// <summary>
        /// For an enum type, the list is refilled and the name equal to Value.ToString() is
        /// selected. _updatingIndex is set around the fill so the programmatic selection does not
        /// mark the panel changed. For other types only the text box is shown, and the caller sets
        /// its text. selectedNode must not be null.
        /// </summary>
        public void showContent(WebServTreeNode selectedNode)
        {
            if (selectedNode.ValueType != null && selectedNode.ValueType.IsEnum)
            {
                listBoxEnumNames.Items.Clear();
                if (this.Controls.Contains(txtInputTextBox))
                {
                    this.Controls.Remove(txtInputTextBox);
                }
                if (!this.Controls.Contains(listBoxEnumNames))
                {
                    this.Controls.Add(listBoxEnumNames);
                }
                _updatingIndex = true;
                foreach (string str in System.Enum.GetNames(selectedNode.ValueType))
                {
                    int idx = listBoxEnumNames.Items.Add(str);
                    if (selectedNode.Value != null && selectedNode.Value.ToString() == str)
                    {
                        listBoxEnumNames.SelectedIndex = idx;
                    }
                }
                _updatingIndex = false;

            }else
            {
                if (!this.Controls.Contains(txtInputTextBox))
                {
                    this.Controls.Add(txtInputTextBox);
                }
                if (this.Controls.Contains(listBoxEnumNames))
                {
                    this.Controls.Remove(listBoxEnumNames);
                }

            }
            this.Visible = true;
        }

        void timer1_Tick(object sender, EventArgs e)
        {
            _seconds_ticked++;
            // With a 1000 ms interval, the fifth tick hides the panel about five seconds after
            // Save. Any edit stops the timer and resets the count.
            if (_seconds_ticked >= 5)
            {
                _seconds_ticked = 0;
                this.Visible = false;
                timer1.Stop();
            }
        }

        /// <summary>
        /// Returns the panel to the unchanged state: it stops the hide timer and clears the
        /// asterisk and the Save items. The Label setter calls it, so assigning a label discards
        /// the changed mark.
        /// </summary>
        public void LoadControl()
        {
            _seconds_ticked = 0;
            timer1.Stop();
            _changed = false;
            updateLabel();
        }

        void txtInputTextBox_TextChanged(object sender, EventArgs e)
        {
            if (!_updatingIndex)
            {
                timer1.Stop();
                _seconds_ticked = 0;
                _changed = true;
                updateLabel();
            }
        }

        void onValueChanged(object sender, EventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this , EventArgs.Empty);
            // Sets the alpha to 50 and keeps the colour. This relies on the
            // SupportsTransparentBackColor style set in the constructor, without which a
            // translucent BackColor is rejected. Repeated calls keep the alpha at 50 rather than
            // fading further.
            BackColor = Color.FromArgb(50, BackColor);
            _changed = false;
            updateLabel();
        }

        private bool _changed = false;
        public event EventHandler ValueChanged;

        public override bool Focused
        {
            get
            {
                return txtInputTextBox.Focused || lblLable.Focused || listBoxEnumNames.Focused;
            }
        }

        /// <summary>
        /// Reads whichever control is shown; for the list, that is the selected name. The setter
        /// writes only the text box, so an enum value is chosen through showContent.
        /// </summary>
        public override string Text
        {
            get
            {

                return this.Controls.Contains(txtInputTextBox) ?
                    txtInputTextBox.Text :
                    listBoxEnumNames.Text;
            }
            set
            {
                txtInputTextBox.Text = value;
            }
        }

        public String Label
        {
            get
            {
                // Returns the shown text, including any asterisk, not the raw label stored by the
                // setter.
                return toolStripLabel.Text;
            }
            set
            {
                _labelText = value;
                LoadControl();
            }
        }

        public bool ReadOnly
        {
            get
            {
                return txtInputTextBox.ReadOnly;
            }
            set
            {
                txtInputTextBox.ReadOnly = value;
            }
        }

        public bool Clonable
        {
            set
            {
                toolStripButtonAdd.Enabled = value;
            }
        }

        private void updateLabel()
        {
            // For the label "Price" after an edit, this shows "Price*" and enables the three Save
            // items.
            toolStripLabel.Text =  string.Format("{0}{1}", _labelText , _changed ? "*" : "");
            toolStripSplitButtonSave2.Enabled = _changed;
            saveAndCloseToolStripMenuItem.Enabled = _changed;
            saveToolStripMenuItem.Enabled = _changed;
        }

        private void toolStripButtonSave_Click(object sender, EventArgs e)
        {
            this.onValueChanged(this, EventArgs.Empty);
            _changed = false;
            timer1.Start();
        }

        private void toolStripSplitButtonSave2_ButtonClick(object sender, EventArgs e)
        {
            toolStripButtonSave_Click(sender, e);
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            toolStripButtonSave_Click(sender, e);
        }

        private void saveAndCloseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            toolStripButtonSave_Click(sender, e);
            // LoadControl stops the timer that was just started, and the panel is hidden at once
            // instead.
            LoadControl();
            this.Visible = false;
        }

        public event EventHandler Clone;

        public void setCloneEventHandeler(EventHandler eh)
        {
            // Assignment replaces any earlier handler instead of adding to it.
            Clone = eh;
        }

        private void toolStripButtonAdd_Click(object sender, EventArgs e)
        {
            if (Clone != null)
            {
                Clone(this, EventArgs.Empty);
            }
        }
    }
}
