using System;
using System.Reflection;
using System.Windows.Forms;
using WebServiceGenericTool;
using Xunit;

// The tests drive one set of windows at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebServiceGenericTool.Tests
{
    /// <summary>
    /// Drives the main window as a user does. The sample service's WSDL address comes from the
    /// environment variable SAMPLE_SERVICE_WSDL, set by the README's test command.
    /// </summary>
    static class TestSupport
    {
        public static string SampleWsdl
        {
            get { return Environment.GetEnvironmentVariable("SAMPLE_SERVICE_WSDL"); }
        }

        public static fMainForm startForm()
        {
            fMainForm form = new fMainForm();
            form.Show();
            return form;
        }

        public static WebServTabPage load(fMainForm form, string address)
        {
            form.toolStripComboBoxAddress.Text = address;
            form.toolStripButtonLoad.PerformClick();
            return (WebServTabPage)form.tabControlMain.SelectedTab;
        }

        public static ListMethodInfo selectMethod(WebServTabPage tab, string name)
        {
            ListBox list = tab.uiContainer.listBoxMethodNames;
            foreach (object item in list.Items)
            {
                if (item.ToString() == name)
                {
                    list.SelectedItem = item;
                }
            }
            return (ListMethodInfo)list.SelectedItem;
        }

        /// <summary>
        /// Loads the sample service into the selected tab and selects the operation.
        /// </summary>
        public static ListMethodInfo selectSampleMethod(fMainForm form, string name)
        {
            return selectMethod(load(form, SampleWsdl), name);
        }

        /// <summary>
        /// Selects the sample service's Add, types 3 and 5 into its parameters and invokes it.
        /// </summary>
        public static ListMethodInfo invokeAdd(fMainForm form)
        {
            ListMethodInfo add = selectSampleMethod(form, "Add");
            setValue(add, node(add, "a"), "3");
            setValue(add, node(add, "b"), "5");
            form.toolStripButtonInvoke.PerformClick();
            return add;
        }

        /// <summary>
        /// The node reached through the titles given, from the tree's top.
        /// </summary>
        public static WebServTreeNode node(ListMethodInfo item, params string[] titles)
        {
            TreeNodeCollection nodes = item.treeMainTree.Nodes;
            WebServTreeNode found = null;
            foreach (string title in titles)
            {
                found = null;
                foreach (WebServTreeNode child in nodes)
                {
                    if (child.NodeTitle == title)
                    {
                        found = child;
                    }
                }
                Assert.NotNull(found);
                nodes = found.Nodes;
            }
            return found;
        }

        /// <summary>
        /// Selects the node, types the text into the input box and presses its Save button.
        /// </summary>
        public static void setValue(ListMethodInfo item, WebServTreeNode node, string text)
        {
            item.treeMainTree.SelectedNode = node;
            item.inputTextBox.Text = text;
            ((ToolStripSplitButton)typeof(InputBoxControl)
                .GetField("toolStripSplitButtonSave2", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(item.inputTextBox)).PerformButtonClick();
        }

        /// <summary>
        /// Selects the node and toggles its check box with the space key, as a user does.
        /// </summary>
        public static void userCheck(ListMethodInfo item, WebServTreeNode node)
        {
            item.treeMainTree.SelectedNode = node;
            typeof(TreeView).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(item.treeMainTree, new object[] { new KeyEventArgs(Keys.Space) });
        }

        /// <summary>
        /// Runs the action and returns the text of the message box it shows, closing the box; null
        /// when none is shown.
        /// </summary>
        public static string catchMessage(Action action)
        {
            string message = null;
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form openForm in Application.OpenForms)
                {
                    FieldInfo text = openForm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null)
                    {
                        message = (string)text.GetValue(openForm);
                        openForm.Close();
                        return;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return message;
        }
    }
}
