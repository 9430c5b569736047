/*
 * Tests the request tree that is built when an operation is selected. The tree shows its
 * parameters, the fields of any class in them, the proxy's writable properties and any SOAP header
 * branch. Typing a value and saving it converts the text to the parameter's type and stores it in
 * methodParamValues. Checking or unchecking a node puts its value into the request or takes it
 * out, and copying an array element adds a new slot to the same array.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WebServiceGenericTool;
using Xunit;

namespace WebServiceGenericTool.Tests
{
    public class RequestTreeTests
    {
        [Fact]
        public void selectingTotalParsesItsParametersAndTheProxyProperties()
        {
            fMainForm form = TestSupport.startForm();
            ListMethodInfo total = TestSupport.selectSampleMethod(form, "Total");

            // Selecting the operation parses it, which enables Invoke.
            Assert.True(total.Parsed);
            Assert.True(form.toolStripButtonInvoke.Enabled);
            Assert.Equal(WebServTreeNodeType.Parameter, TestSupport.node(total, "items").NodeType);
            Assert.Equal(WebServTreeNodeType.ArrayElement, TestSupport.node(total, "items", "Item").NodeType);
            Assert.Equal(WebServTreeNodeType.Element, TestSupport.node(total, "items", "Item", "Name").NodeType);
            Assert.Equal(WebServTreeNodeType.Element, TestSupport.node(total, "items", "Item", "Qty").NodeType);
            // Url and Timeout are properties of the proxy, not parameters, yet they sit at the top
            // of the tree beside the parameters.
            Assert.Equal(WebServTreeNodeType.ServWritableProp, TestSupport.node(total, "Url").NodeType);
            Assert.Equal(WebServTreeNodeType.ServWritableProp, TestSupport.node(total, "Timeout").NodeType);
            // The input box is placed on the tree's data tab.
            Assert.Same(total.tabDataTab, total.inputTextBox.Parent);
        }

        [Fact]
        public void aHeaderOfTheOperationGetsItsOwnBranch()
        {
            fMainForm form = TestSupport.startForm();
            // HeaderService.wsdl is read from the test output folder, not from the sample service.
            WebServTabPage tab = TestSupport.load(form, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HeaderService.wsdl"));
            ListMethodInfo ping = TestSupport.selectMethod(tab, "Ping");

            // Single requires exactly one header branch at the top of the tree; its first child is
            // the header's User member.
            WebServTreeNode header = ping.treeMainTree.Nodes.Cast<WebServTreeNode>()
                .Single(n => n.NodeType == WebServTreeNodeType.ServHierarchyProp);
            Assert.Equal("User", ((WebServTreeNode)header.Nodes[0]).NodeTitle);
        }

        [Fact]
        public void aTypedValueIsConvertedAndAWrongFormatIsRefused()
        {
            fMainForm form = TestSupport.startForm();
            ListMethodInfo add = TestSupport.selectSampleMethod(form, "Add");
            WebServTreeNode a = TestSupport.node(add, "a");

            TestSupport.setValue(add, a, "7");
            // The typed text becomes the int 7, stored for the first parameter, and the node shows
            // it between the parameter's tags.
            Assert.Equal("<a> 7 </a>", a.Text);
            Assert.Equal(7, add.methodParamValues[0].Value);

            // "x" is not an int, so a message is shown, and both the node text and the stored
            // value keep 7.
            string message = TestSupport.catchMessage(() => TestSupport.setValue(add, a, "x"));
            Assert.StartsWith("Incorrect format of parameter", message);
            Assert.Equal("<a> 7 </a>", a.Text);
            Assert.Equal(7, add.methodParamValues[0].Value);
        }

        [Fact]
        public void anEnumParameterOffersItsNames()
        {
            fMainForm form = TestSupport.startForm();
            ListMethodInfo apply = TestSupport.selectSampleMethod(form, "Apply");

            apply.treeMainTree.SelectedNode = TestSupport.node(apply, "op");

            // For an enum the input box shows a list of its names, in the order the enum declares
            // them.
            ListBox names = apply.inputTextBox.Controls.OfType<ListBox>().Single();
            Assert.Equal(new[] { "Plus", "Minus" }, names.Items.Cast<string>());
        }

        [Fact]
        public void checkingANodeFillsTheRequestAndUncheckingTakesItOut()
        {
            fMainForm form = TestSupport.startForm();
            ListMethodInfo total = TestSupport.selectSampleMethod(form, "Total");
            WebServTreeNode item = TestSupport.node(total, "items", "Item");
            WebServTreeNode name = TestSupport.node(total, "items", "Item", "Name");
            TestSupport.setValue(total, name, "pen");

            // Checking a field also checks its element and the parameter, and marks the parameter
            // active, so the value is sent.
            TestSupport.userCheck(total, name);

            Assert.True(item.Checked);
            Assert.True(TestSupport.node(total, "items").Checked);
            Assert.True(total.methodParamValues[0].Active);
            // The item type comes from the loaded service, not from this project, so Name is read
            // through reflection.
            Array items = (Array)total.methodParamValues[0].Value;
            Assert.Equal("pen", items.GetValue(0).GetType().GetProperty("Name").GetValue(items.GetValue(0), null));

            // A primitive node stays checked.
            WebServTreeNode qty = TestSupport.node(total, "items", "Item", "Qty");
            TestSupport.userCheck(total, qty);
            Assert.True(qty.Checked);

            // Item is already checked, so the keypress unchecks it and its fields, and clears slot
            // 0 of the same array object read above.
            TestSupport.userCheck(total, item);
            Assert.False(name.Checked);
            Assert.Null(items.GetValue(0));
        }

        [Fact]
        public void copyNodeAddsArrayElementsEachInItsOwnSlot()
        {
            fMainForm form = TestSupport.startForm();
            ListMethodInfo total = TestSupport.selectSampleMethod(form, "Total");
            WebServTreeNode items = TestSupport.node(total, "items");

            // Copy is enabled only for an array element, not for one of its fields.
            total.treeMainTree.SelectedNode = TestSupport.node(total, "items", "Item", "Name");
            Assert.False(form.toolStripButtonCopyNode.Enabled);
            total.treeMainTree.SelectedNode = items.Nodes[0];
            Assert.True(form.toolStripButtonCopyNode.Enabled);

            form.toolStripButtonCopyNode.PerformClick();

            // The copy has the same fields, and the parameter's array grows to two slots.
            Assert.Equal(2, items.Nodes.Count);
            Assert.Equal(new[] { "Name", "Qty" },
                items.Nodes[1].Nodes.Cast<WebServTreeNode>().Select(n => n.NodeTitle));
            Assert.Equal(2, ((Array)total.methodParamValues[0].Value).Length);

            // Copying the first element again gives each element its own slot of one array.
            total.treeMainTree.SelectedNode = items.Nodes[0];
            form.toolStripButtonCopyNode.PerformClick();
            WebServTreeNode[] elements = items.Nodes.Cast<WebServTreeNode>().ToArray();
            // Copying the first element a second time still adds a third slot, index 2, and every
            // element refers to the one array stored for the parameter.
            Assert.Equal(new[] { 0, 1, 2 }, elements.Select(n => n.ArrayIndex));
            Assert.All(elements, n => Assert.Same(total.methodParamValues[0].Value, n.ArrayObject));
        }
    }
}
