using System.Windows.Forms;
using System;
using System.Runtime.CompilerServices;
namespace WebServiceGenericTool
{
    partial class InputBoxControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputBoxControl));
            this.txtInputTextBox = new System.Windows.Forms.TextBox();
            this.lblLable = new System.Windows.Forms.Label();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSplitButtonSave2 = new System.Windows.Forms.ToolStripSplitButton();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAndCloseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonAdd = new System.Windows.Forms.ToolStripButton();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtInputTextBox
            // 
            this.txtInputTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtInputTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtInputTextBox.Location = new System.Drawing.Point(0, 26);
            this.txtInputTextBox.Multiline = true;
            this.txtInputTextBox.Name = "txtInputTextBox";
            this.txtInputTextBox.Size = new System.Drawing.Size(315, 60);
            this.txtInputTextBox.TabIndex = 0;
            // 
            // lblLable
            // 
            this.lblLable.AutoSize = true;
            this.lblLable.Location = new System.Drawing.Point(4, 4);
            this.lblLable.Name = "lblLable";
            this.lblLable.Size = new System.Drawing.Size(0, 13);
            this.lblLable.TabIndex = 1;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel,
            this.toolStripSeparator1,
            this.toolStripSplitButtonSave2,
            this.toolStripButtonAdd});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(315, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripLabel
            // 
            this.toolStripLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripLabel.Name = "toolStripLabel";
            this.toolStripLabel.Size = new System.Drawing.Size(16, 22);
            this.toolStripLabel.Text = "   ";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSplitButtonSave2
            // 
            this.toolStripSplitButtonSave2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveToolStripMenuItem,
            this.saveAndCloseToolStripMenuItem});
            this.toolStripSplitButtonSave2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSplitButtonSave2.Image")));
            this.toolStripSplitButtonSave2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButtonSave2.Name = "toolStripSplitButtonSave2";
            this.toolStripSplitButtonSave2.Size = new System.Drawing.Size(63, 22);
            this.toolStripSplitButtonSave2.Text = "Save";
            this.toolStripSplitButtonSave2.ButtonClick += new System.EventHandler(this.toolStripSplitButtonSave2_ButtonClick);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("saveToolStripMenuItem.Image")));
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAndCloseToolStripMenuItem
            // 
            this.saveAndCloseToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("saveAndCloseToolStripMenuItem.Image")));
            this.saveAndCloseToolStripMenuItem.Name = "saveAndCloseToolStripMenuItem";
            this.saveAndCloseToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.saveAndCloseToolStripMenuItem.Text = "Save and Close";
            this.saveAndCloseToolStripMenuItem.Click += new System.EventHandler(this.saveAndCloseToolStripMenuItem_Click);
            // 
            // toolStripButtonAdd
            // 
            this.toolStripButtonAdd.Enabled = false;
            this.toolStripButtonAdd.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonAdd.Image")));
            this.toolStripButtonAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAdd.Name = "toolStripButtonAdd";
            this.toolStripButtonAdd.Size = new System.Drawing.Size(80, 22);
            this.toolStripButtonAdd.Text = "Copy Node";
            this.toolStripButtonAdd.Click += new System.EventHandler(this.toolStripButtonAdd_Click);
            // 
            // InputBoxControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Info;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.lblLable);
            this.Controls.Add(this.txtInputTextBox);
            this.Name = "InputBoxControl";
            this.Size = new System.Drawing.Size(315, 86);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TextBox txtInputTextBox;
        private Label lblLable;
        private ListBox listBoxEnumNames = new ListBox();
        private ToolStrip toolStrip1;
        private ToolStripLabel toolStripLabel;
        private ToolStripSeparator toolStripSeparator1;
        private Timer timer1;
        private ToolStripSplitButton toolStripSplitButtonSave2;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveAndCloseToolStripMenuItem;
        private int _seconds_ticked = 0;
        private bool _updatingIndex = false;
        private ToolStripButton toolStripButtonAdd;
        private String _labelText = "";
    }
}
