/*
 * Loads a WSDL into the selected tab, which is then named after the service and lists its
 * operations. The address of a successful load is stored, so a new main window starts with it. A
 * failed load shows a message and leaves the tab and the stored address as they were.
 */
using System.Linq;
using WebServiceGenericTool;
using Xunit;

namespace WebServiceGenericTool.Tests
{
    public class LoadServiceTests
    {
        [Fact]
        public void loadListsTheOperationsOnATabNamedAfterTheService()
        {
            fMainForm form = TestSupport.startForm();
            // A new window holds a blank service tab and the HTTP tab.
            Assert.Equal(new[] { "New Service", "HTTP" },
                form.tabControlMain.TabPages.Cast<System.Windows.Forms.TabPage>().Select(p => p.Text));

            WebServTabPage tab = TestSupport.load(form, TestSupport.SampleWsdl);

            Assert.Equal("SampleService", tab.Text);
            Assert.Equal("New32", tab.ImageKey);
            // The list is sorted here because only the set of operations is checked, not their
            // order.
            Assert.Equal(new[] { "Add", "Apply", "Split", "Total" },
                tab.uiContainer.listBoxMethodNames.Items.Cast<object>().Select(i => i.ToString()).OrderBy(n => n));
            // The address is kept for the next start.
            Assert.Equal(TestSupport.SampleWsdl, new fMainForm().toolStripComboBoxAddress.Text);

            form.toolStripButtonNew.PerformClick();
            // New adds a third tab and selects it.
            Assert.Equal(3, form.tabControlMain.TabPages.Count);
            Assert.Equal("New Service", form.tabControlMain.SelectedTab.Text);
        }

        [Fact]
        public void aBadAddressShowsAnErrorAndLeavesTheTab()
        {
            fMainForm form = TestSupport.startForm();
            WebServTabPage tab = TestSupport.load(form, TestSupport.SampleWsdl);

            // This relative path does not exist, so the load fails.
            string message = TestSupport.catchMessage(() => TestSupport.load(form, "/no/such/service.wsdl"));

            Assert.NotNull(message);
            Assert.Equal("SampleService", tab.Text);
            Assert.Equal(4, tab.uiContainer.listBoxMethodNames.Items.Count);
            Assert.Equal(TestSupport.SampleWsdl, new fMainForm().toolStripComboBoxAddress.Text);
        }
    }
}
