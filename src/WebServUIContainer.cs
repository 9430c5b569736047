/*
 * Turns a WSDL document into a working SOAP client at run time and lets the user fill in and call
 * its operations. loadWSDL reads the description, generates proxy code through
 * ServiceDescriptionImporter, tags each SOAP method with the trace attribute, compiles the code in
 * memory and lists the proxy's SOAP methods. The proxy instance kept in _serviceObj is shared by
 * every later step. Selecting an operation parses it once into an editable tree of parameters,
 * writable proxy properties and SOAP headers; invokeMethod then calls the proxy with the tree's
 * values and mirrors the returned object into the Data Output tree. The selection handler calls
 * back into the owning fMainForm to refresh its tool strip buttons.
 */
namespace WebServiceGenericTool
{
    using System;
    using System.CodeDom;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;
    using Microsoft.CSharp;

    /// <summary>
    /// The control inside each WebServTabPage: the operations of one loaded service on the left,
    /// the selected operation's tab pages on the right. It holds the proxy object compiled from the
    /// service's WSDL.
    /// </summary>
    public class WebServUIContainer : UserControl
    {
        /// <summary>
        /// The owning main form, called after each selection change so that its Invoke and Copy
        /// Node buttons follow this container's state.
        /// </summary>
        public fMainForm containerForm;
        public ListBox listBoxMethodNames;
        public TabControl tabControlMethod;

        /// <summary>
        /// The compiled proxy instance. It is null until a load succeeds and is replaced as a whole
        /// by each later successful load; property nodes of the trees are bound to it.
        /// </summary>
        private object _serviceObj = null;
        /// <summary>
        /// Name of the generated proxy class, set together with _serviceObj.
        /// </summary>
        private string _ServiceName = null;

        public WebServUIContainer(fMainForm containerForm)
        {
            this.containerForm = containerForm;
            SplitContainer splitContainer = new SplitContainer();
            splitContainer.Dock = DockStyle.Fill;
            // The operation list keeps its width when the window is resized.
            splitContainer.FixedPanel = FixedPanel.Panel1;
            // A size wider than 180 is given before the splitter distance is set, since a distance
            // beyond the current width is rejected.
            splitContainer.Size = new Size(800, 500);
            splitContainer.SplitterDistance = 180;

            this.listBoxMethodNames = new ListBox();
            this.listBoxMethodNames.Dock = DockStyle.Fill;
            this.listBoxMethodNames.Name = "listBoxMethodNames";
            // Owner drawn, so that operations not parsed yet are drawn grey.
            this.listBoxMethodNames.DrawMode = DrawMode.OwnerDrawFixed;
            this.listBoxMethodNames.DrawItem += new DrawItemEventHandler(this.listBoxMethodNames_DrawItem);
            this.listBoxMethodNames.SelectedIndexChanged += new EventHandler(this.listBoxMethodNames_SelectedIndexChanged);
            splitContainer.Panel1.Controls.Add(this.listBoxMethodNames);

            this.tabControlMethod = new TabControl();
            this.tabControlMethod.Dock = DockStyle.Fill;
            this.tabControlMethod.Name = "tabControlMethod";
            splitContainer.Panel2.Controls.Add(this.tabControlMethod);

            this.Controls.Add(splitContainer);
            this.Dock = DockStyle.Fill;
        }

        public object serviceObj
        {
            get { return _serviceObj; }
        }

        public string ServiceName
        {
            get { return _ServiceName; }
        }

        public ListMethodInfo selectedMethod
        {
            // Null when nothing is selected; every item in the list is a ListMethodInfo added by
            // loadWSDL.
            get { return this.listBoxMethodNames.SelectedItem as ListMethodInfo; }
        }

        /// <summary>
        /// An operation is selected and parsed into its tree.
        /// </summary>
        public bool Invokable
        {
            get { return selectedMethod != null && selectedMethod.Parsed; }
        }

        /// <summary>
        /// Reads the WSDL at the URL or file path, compiles a proxy for it and lists its
        /// operations. On any failure the error is shown, the container stays as it was and false
        /// is returned.
        /// </summary>
        public bool loadWSDL(string address)
        {
            try
            {
                ServiceDescription description;
                // XmlReader.Create accepts both a URL and a local path, so one code path serves
                // both kinds of address; the reader is closed as soon as the description has been
                // read.
                using (XmlReader reader = XmlReader.Create(address))
                {
                    description = ServiceDescription.Read(reader);
                }
                ServiceDescriptionImporter importer = new ServiceDescriptionImporter();
                // Only the SOAP 1.1 binding is imported, and only client proxy code is generated.
                importer.ProtocolName = "Soap";
                importer.Style = ServiceDescriptionImportStyle.Client;
                // Properties rather than fields, so that the tree can bind nodes through PropertyInfo.
                importer.CodeGenerationOptions = CodeGenerationOptions.GenerateProperties;
                // With no app-setting key, the generated proxy takes its endpoint URL from the
                // WSDL itself.
                importer.AddServiceDescription(description, null, null);
                CodeNamespace codeNamespace = new CodeNamespace();
                CodeCompileUnit compileUnit = new CodeCompileUnit();
                compileUnit.Namespaces.Add(codeNamespace);
                // Import reports problems as flags rather than exceptions; only NoCodeGenerated
                // stops the load, and any other warning is ignored.
                ServiceDescriptionImportWarnings warnings = importer.Import(codeNamespace, compileUnit);
                if ((warnings & ServiceDescriptionImportWarnings.NoCodeGenerated) != 0)
                {
                    throw new Exception(String.Format("No SOAP service found in {0}", address));
                }
                // The trace attribute has to be added to the code model before compiling, because
                // the compiled proxy type cannot be changed afterwards.
                addTraceAttribute(codeNamespace);

                // The assembly that defines TraceExtension is referenced by its file location, so
                // that the generated code can resolve the attribute added above.
                CompilerParameters parameters = new CompilerParameters(new string[] {
                    "System.dll", "System.Xml.dll", "System.Web.Services.dll",
                    typeof(TraceExtension).Assembly.Location });
                // The assembly is loaded into this process and reached through
                // results.CompiledAssembly.
                parameters.GenerateInMemory = true;
                CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromDom(parameters, compileUnit);
                if (results.Errors.HasErrors)
                {
                    // Only the first compiler error is reported.
                    throw new Exception(results.Errors[0].ToString());
                }
                Type proxyType = null;
                // The proxy is the generated type deriving from SoapHttpClientProtocol; if several
                // do, the last one returned by GetTypes is used.
                foreach (Type type in results.CompiledAssembly.GetTypes())
                {
                    if (typeof(SoapHttpClientProtocol).IsAssignableFrom(type))
                    {
                        proxyType = type;
                    }
                }
                object serviceObj = Activator.CreateInstance(proxyType);
                List<ListMethodInfo> methods = new List<ListMethodInfo>();
                // Only methods carrying a SOAP method attribute are listed, which leaves out the
                // methods inherited from SoapHttpClientProtocol.
                foreach (MethodInfo method in proxyType.GetMethods())
                {
                    if (method.IsDefined(typeof(SoapDocumentMethodAttribute), false)
                        || method.IsDefined(typeof(SoapRpcMethodAttribute), false))
                    {
                        methods.Add(new ListMethodInfo(method));
                    }
                }

                // Clearing the list drops the ListMethodInfo items of the previous service
                // together with their parsed trees and tab pages.
                this.tabControlMethod.TabPages.Clear();
                this.listBoxMethodNames.Items.Clear();
                this.listBoxMethodNames.Items.AddRange(methods.ToArray());
                _serviceObj = serviceObj;
                _ServiceName = proxyType.Name;
                // The address is saved only after a successful load; the main form reads it back
                // into its address box on the next start.
                Properties.Settings.Default.TheService = address;
                Properties.Settings.Default.Save();
                return true;
            }
            catch (Exception e)
            {
                Helper.displayError(e);
                return false;
            }
        }

        /// <summary>
        /// Puts TraceExtensionAttribute on every SOAP method of the generated code, so that each
        /// call is traced.
        /// </summary>
        private static void addTraceAttribute(CodeNamespace codeNamespace)
        {
            foreach (CodeTypeDeclaration type in codeNamespace.Types)
            {
                foreach (CodeTypeMember member in type.Members)
                {
                    foreach (CodeAttributeDeclaration attribute in member.CustomAttributes)
                    {
                        // Names are matched by suffix because the code model may hold them fully
                        // qualified, e.g.
                        // System.Web.Services.Protocols.SoapDocumentMethodAttribute.
                        if (attribute.Name.EndsWith("SoapDocumentMethodAttribute")
                            || attribute.Name.EndsWith("SoapRpcMethodAttribute"))
                        {
                            member.CustomAttributes.Add(new CodeAttributeDeclaration(typeof(TraceExtensionAttribute).FullName));
                            // Adding to the collection being enumerated would make the enumerator
                            // fail on its next step, so the loop ends right after the one
                            // addition; this also keeps a member from getting the attribute twice.
                            break;
                        }
                    }
                }
            }
        }

        private void listBoxMethodNames_DrawItem(object sender, DrawItemEventArgs e)
        {
            // DrawItem can be raised with index -1, for instance for an empty list; there is no
            // item to draw then.
            if (e.Index < 0)
            {
                return;
            }
            ListMethodInfo item = (ListMethodInfo)this.listBoxMethodNames.Items[e.Index];
            e.DrawBackground();
            // Parsed operations use the normal colour; unparsed ones are drawn grey until they are
            // first selected.
            TextRenderer.DrawText(e.Graphics, item.ToString(), e.Font, e.Bounds,
                item.Parsed ? e.ForeColor : Color.Gray, TextFormatFlags.Left);
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Shows the selected operation's four tab pages, and parses it the first time.
        /// </summary>
        private void listBoxMethodNames_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListMethodInfo item = selectedMethod;
            if (item == null)
            {
                return;
            }
            // The tab pages belong to the ListMethodInfo, so switching operations swaps pages
            // without losing values filled in before.
            this.tabControlMethod.TabPages.Clear();
            this.tabControlMethod.TabPages.AddRange(new TabPage[] {
                item.tabDataTab, item.tabInputTab, item.tabOutputTab, item.tabDataOutputTab });
            if (!item.Parsed)
            {
                parseMethod(item);
                // Parsing sets the item's Parsed flag, so the list is redrawn to show it in the
                // normal colour.
                this.listBoxMethodNames.Invalidate();
            }
            // The buttons are refreshed after parsing, because Invokable depends on Parsed.
            this.containerForm.refreshInvokeButton();
            this.containerForm.raiseCanCopyNodesEvent();
        }

        /// <summary>
        /// Builds the request tree: a node per parameter with the members of complex types under
        /// it, then the proxy's writable simple properties and the SOAP headers the operation uses.
        /// </summary>
        private void parseMethod(ListMethodInfo item)
        {
            item.uiContainer = this;
            item.methodParams = item.method.GetParameters();
            // One WebServParamContainer per parameter, in parameter order; the same array is later
            // passed to MethodInfoContainer for the call.
            item.methodParamValues = new WebServParamContainer[item.methodParams.Length];
            for (int i = 0; i < item.methodParams.Length; i++)
            {
                ParameterInfo param = item.methodParams[i];
                item.methodParamValues[i] = new WebServParamContainer(param);
                WebServTreeNode node = new WebServTreeNode(param.Name, WebServTreeNodeType.Parameter, null, null);
                node.ParamContainer = item.methodParamValues[i];
                // Each parameter starts with a fresh value, e.g. an int[] parameter becomes a
                // one-element array holding 0.
                addNode(item.treeMainTree.Nodes, node, param.ParameterType, newValue(param.ParameterType));
            }
            Type proxyType = _serviceObj.GetType();
            foreach (PropertyInfo prop in proxyType.GetProperties())
            {
                // Only simple properties that can be both read and written are offered, and they
                // start with the proxy's current values, such as Url or Timeout.
                if (prop.CanRead && prop.CanWrite && WebServParamContainer.isSimpleType(prop.PropertyType))
                {
                    addNode(item.treeMainTree.Nodes,
                        new WebServTreeNode(prop.Name, WebServTreeNodeType.ServWritableProp, _serviceObj, prop),
                        prop.PropertyType, prop.GetValue(_serviceObj, null));
                }
            }
            // Each SoapHeaderAttribute names the proxy member that holds the header; the node is
            // bound to that property and starts with a new header instance.
            foreach (SoapHeaderAttribute header in item.method.GetCustomAttributes(typeof(SoapHeaderAttribute), false))
            {
                PropertyInfo prop = proxyType.GetProperty(header.MemberName);
                addNode(item.treeMainTree.Nodes,
                    new WebServTreeNode(prop.Name, WebServTreeNodeType.ServHierarchyProp, _serviceObj, prop),
                    prop.PropertyType, newValue(prop.PropertyType));
            }
            item.Parsed = true;
        }

        /// <summary>
        /// Adds the node with its type and value, then the nodes for the value's members: an
        /// array's one element, or a node per public read/write property of a class.
        /// </summary>
        private void addNode(TreeNodeCollection nodes, WebServTreeNode node, Type valueType, object value)
        {
            // ValueType is set before Value, which converts to it.
            node.ValueType = valueType;
            nodes.Add(node);
            node.Value = value;
            // Arrays get a single child for index 0; further element nodes come from copying it
            // with Copy Node.
            if (valueType.IsArray)
            {
                Type elementType = valueType.GetElementType();
                WebServTreeNode element = new WebServTreeNode(elementType.Name, WebServTreeNodeType.ArrayElement, null, null);
                // The element node is bound to the array and index 0, e.g. for newValue(string[])
                // that slot holds an empty string.
                element.ArrayObject = (Array)value;
                element.ArrayIndex = 0;
                addNode(node.Nodes, element, elementType, element.ArrayObject.GetValue(0));
            }
            else if (!WebServParamContainer.isSimpleType(valueType))
            {
                foreach (PropertyInfo prop in valueType.GetProperties())
                {
                    // Read-only, write-only and indexed properties get no node, since their value
                    // could not be both shown and set.
                    if (!prop.CanRead || !prop.CanWrite || prop.GetIndexParameters().Length > 0)
                    {
                        continue;
                    }
                    Type propType = prop.PropertyType;
                    if (WebServParamContainer.isSimpleType(propType))
                    {
                        // Simple members start with the value they already hold in the parent
                        // object.
                        addNode(node.Nodes, new WebServTreeNode(prop.Name, WebServTreeNodeType.Element, value, prop),
                            propType, prop.GetValue(value, null));
                    }
                    else
                    {
                        // Complex members start from a new value rather than the parent's current
                        // one, which may be null; arrays become Array nodes and everything else
                        // becomes a Container node.
                        addNode(node.Nodes, new WebServTreeNode(prop.Name,
                            propType.IsArray ? WebServTreeNodeType.Array : WebServTreeNodeType.Container, value, prop),
                            propType, newValue(propType));
                    }
                }
            }
        }

        /// <summary>
        /// A fresh value for a node: a one-slot array holding a new element for arrays, a new
        /// instance otherwise.
        /// </summary>
        private static object newValue(Type type)
        {
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), 1);
                array.SetValue(Helper.invokeConstructor(type.GetElementType()), 0);
                return array;
            }
            // Strings go through invokeConstructor, which returns an empty string because string
            // has no parameterless constructor.
            return Helper.invokeConstructor(type);
        }

        /// <summary>
        /// Calls the selected operation with the values in its tree and shows what it returned in
        /// the Data Output tree. A fault or an unreachable service is shown as an error.
        /// </summary>
        public void invokeMethod()
        {
            ListMethodInfo item = selectedMethod;
            item.treeDataOutputTree.Nodes.Clear();
            // The trace files of the previous call are deleted first, so any file present
            // afterwards belongs to this call; File.Delete does nothing when a file is missing.
            System.IO.File.Delete(TraceExtension.InputFile);
            System.IO.File.Delete(TraceExtension.OutputFile);
            try
            {
                // The call goes through MethodInfoContainer with the parameter infos and
                // containers built by parseMethod.
                object result = new MethodInfoContainer(item.methodParams, item.methodParamValues,
                    _serviceObj, item.method).invoke();
                // The root of the result tree is named after the operation plus Result, e.g.
                // GetQuote gives GetQuoteResult.
                addOutputNode(item.treeDataOutputTree.Nodes, item.method.Name + "Result", result);
                item.treeDataOutputTree.ExpandAll();
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps the exception thrown by the proxy in TargetInvocationException,
                // so the inner one, such as a SoapException for a fault, is shown; other exception
                // types are not caught here.
                Helper.displayError(e.InnerException);
            }
        }

        private static void addOutputNode(TreeNodeCollection nodes, string name, object value)
        {
            if (value == null || WebServParamContainer.isSimpleType(value.GetType()))
            {
                // Null and simple values become one leaf labelled name : value, e.g. Price : 12.5;
                // a null value leaves nothing after the colon.
                nodes.Add(name, String.Format("{0} : {1}", name, value), "Element", "Element");
            }
            else if (value is Array)
            {
                TreeNode node = nodes.Add(name, name, "Array", "Array");
                foreach (object element in (Array)value)
                {
                    // Every element is named after the array's element type, e.g. the items of a
                    // Quote[] each appear as Quote.
                    addOutputNode(node.Nodes, value.GetType().GetElementType().Name, element);
                }
            }
            else
            {
                TreeNode node = nodes.Add(name, name, "Container", "Container");
                foreach (PropertyInfo prop in value.GetType().GetProperties())
                {
                    // Indexed properties are skipped because GetValue needs index arguments for
                    // them; unlike the request tree, read-only properties are shown here.
                    if (prop.GetIndexParameters().Length == 0)
                    {
                        addOutputNode(node.Nodes, prop.Name, prop.GetValue(value, null));
                    }
                }
            }
        }
    }
}
