/*
 * Tab page that delegates to an optional UI container: it forwards a URL to the input or output
 * browser of the method selected in the container's list, and after a successful WSDL load takes
 * the service name as its name and caption.
 */
namespace WebServiceGenericTool
{
    public class WebServTabPage : System.Windows.Forms.TabPage
    {
        public enum BrowserType
        {
            Input,
            Output
        }

        /// <summary>
        /// Null until assigned; while null, Invokable is false and both methods do nothing.
        /// </summary>
        private WebServUIContainer _uiContainer = null;

        public WebServUIContainer uiContainer
        {
            get { return _uiContainer; }
            set { _uiContainer = value; }
        }
  
        public bool Invokable
        {
            get { return (_uiContainer != null) && (_uiContainer.Invokable); }
        }

        public void navigateBrowser(string url, BrowserType bType)
        {
            if (uiContainer != null)
            {
                if (uiContainer.listBoxMethodNames != null)
                {
                    ListMethodInfo methodInfoItem = uiContainer.listBoxMethodNames.SelectedItem
                                                        as ListMethodInfo;
                    // No selection, or a selected item that isn't a ListMethodInfo, makes
                    // navigation a no-op.
                    if (methodInfoItem == null)
                    {
                        return;
                    }
                    if (bType == BrowserType.Input)
                    {
                        methodInfoItem.webBrowserInput.Navigate(url);
                    }
                    else if (bType == BrowserType.Output)
                    {
                        methodInfoItem.webBrowserOutput.Navigate(url);
                    }
                }
            }
        }

        public void loadWSDL(string fileName)
        {
            if (_uiContainer != null)
            {
                // A failed load leaves the tab's name, text and image unchanged.
                if (_uiContainer.loadWSDL(fileName) == true)
                {
                    this.Name = _uiContainer.ServiceName;
                    this.Text = _uiContainer.ServiceName;
                    this.ImageKey = "New32";
                }
            }
        }
    }
}
