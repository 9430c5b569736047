/*
 * Invokes the sample service's operations through the main window's Invoke button and checks the
 * result tree that each call fills. The Add test also checks the trace files that record the
 * request and the reply, and the HTTP tab that the call fills. The other tests cover an array
 * parameter built from copied elements, an array result, a parameter left unchecked and a service
 * that cannot be reached.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WebServiceGenericTool;
using Xunit;

namespace WebServiceGenericTool.Tests
{
    public class InvokeTests
    {
        [Fact]
        public void addReturnsTheSumAndTracesTheCall()
        {
            fMainForm form = TestSupport.startForm();
            ListMethodInfo add = TestSupport.invokeAdd(form);

            // 3 + 5 = 8, shown as one top node named after the operation's result.
            Assert.Equal("AddResult : 8", add.treeDataOutputTree.Nodes[0].Text);
            Assert.Contains("<a>3</a>", File.ReadAllText(TraceExtension.InputFile));
            Assert.Contains(">8<", File.ReadAllText(TraceExtension.OutputFile));
            // The HTTP tab now holds the call.
            Assert.Equal(TestSupport.node(add, "Url").Value, form.txtHTTPUrl.Text);
            // The headers box holds only the SOAPAction line, and the body is the traced request
            // word for word, so Send on the HTTP tab repeats this call.
            Assert.Equal("SOAPAction: " + add.MethodSOAPAction, form.txtHTTPHeaders.Text);
            Assert.Equal(File.ReadAllText(TraceExtension.InputFile), form.txtHTTPBody.Text);
        }

        [Fact]
        public void totalSumsTheQtyOfTheCheckedItems()
        {
            fMainForm form = TestSupport.startForm();
            ListMethodInfo total = TestSupport.selectSampleMethod(form, "Total");
            WebServTreeNode items = TestSupport.node(total, "items");
            // Qty is set on the only element before the copy, so the copy starts with 4 as well.
            TestSupport.setValue(total, TestSupport.node(total, "items", "Item", "Qty"), "4");
            TestSupport.userCheck(total, (WebServTreeNode)items.Nodes[0]);
            total.treeMainTree.SelectedNode = items.Nodes[0];
            // The copy becomes items.Nodes[1]; its Nodes[1] is Qty, since each element lists Name
            // before Qty.
            form.toolStripButtonCopyNode.PerformClick();
            WebServTreeNode copy = (WebServTreeNode)items.Nodes[1];
            TestSupport.userCheck(total, copy);
            TestSupport.setValue(total, (WebServTreeNode)copy.Nodes[1], "6");

            form.toolStripButtonInvoke.PerformClick();

            // Both checked elements are sent: 4 + 6 = 10.
            Assert.Equal("TotalResult : 10", total.treeDataOutputTree.Nodes[0].Text);
        }

        [Fact]
        public void splitReturnsAnArrayOfItems()
        {
            fMainForm form = TestSupport.startForm();
            ListMethodInfo split = TestSupport.selectSampleMethod(form, "Split");
            WebServTreeNode names = TestSupport.node(split, "names");
            TestSupport.setValue(split, names, "ab,cde");

            // While unchecked the parameter is passed as null.
            form.toolStripButtonInvoke.PerformClick();
            // The service turns a null string into "", which splits into no items, so the result
            // node has no children.
            Assert.Empty(split.treeDataOutputTree.Nodes[0].Nodes);

            TestSupport.userCheck(split, names);
            // Now "ab,cde" is sent and splits into two items whose Qty values are the name
            // lengths, 2 and 3.
            form.toolStripButtonInvoke.PerformClick();

            Assert.Single(split.treeDataOutputTree.Nodes);
            TreeNode result = split.treeDataOutputTree.Nodes[0];
            Assert.Equal("Array", result.ImageKey);
            // Each child of the Array node is one item, and its own children are the item's
            // fields.
            Assert.Equal(new[] { "Name : ab", "Qty : 2", "Name : cde", "Qty : 3" },
                result.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Select(n => n.Text));
        }

        [Fact]
        public void aServiceThatIsDownIsReported()
        {
            fMainForm form = TestSupport.startForm();
            ListMethodInfo add = TestSupport.selectSampleMethod(form, "Add");
            // Only Url is changed, to a loopback address where no sample service is listening, so
            // the call itself fails.
            TestSupport.setValue(add, TestSupport.node(add, "Url"), "http://127.0.0.1:9/SampleService.asmx");

            string message = TestSupport.catchMessage(() => form.toolStripButtonInvoke.PerformClick());

            Assert.NotNull(message);
            // No result node is added after the failure.
            Assert.Empty(add.treeDataOutputTree.Nodes);
        }
    }
}
