/*
 * Binds one tree node to one piece of a web-service call: a parameter held by a
 * WebServParamContainer, a property of ContainerObject reached by reflection, or a slot of
 * ArrayObject. NodeType picks the path. Assigning Value goes through setValue, which converts or
 * stores the value, pushes it into its owner while the node is checked, and refreshes the label
 * and tooltip. setChecked writes the value or null into the owner when the check box changes.
 * doClone grows the array behind an array element by one slot and builds a matching subtree of
 * fresh objects for the new node.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

namespace WebServiceGenericTool
{
    public class WebServTreeNode : TreeNode
    {
        /// <summary>
        /// NodeType is set before NodeTitle because the title setter picks its format from it; with
        /// no value yet, an Element reads "&lt;Name&gt; ". The image keys use the enum member name,
        /// so the tree's image list needs one key per node type.
        /// </summary>
        public WebServTreeNode(string psNoteText, 
            WebServTreeNodeType ptNodeType, 
            Object poContainerObject,
            PropertyInfo ppropInfo)
            :base(psNoteText)
        {
            NodeType = ptNodeType;
            NodeTitle = psNoteText;
            _ContainerObject = poContainerObject;
            _propInfo = ppropInfo;
            ImageKey = NodeType.ToString();
            SelectedImageKey = NodeType.ToString();
        }
        private WebServParamContainer _ParamContainer = null;
        public WebServParamContainer ParamContainer {
            get
            {
                return _ParamContainer;
            }
            set
            {
                _ParamContainer = value;
                // A primitive parameter is checked and activated as soon as its container is
                // attached.
                if (_ParamContainer != null && _ParamContainer.isPrimitive)
                {
                    Checked = true;
                    _ParamContainer.Active = true;
                }
            }
        }
        /// <summary>
        /// _TempVal carries the value being assigned to the callbacks that setValue hands out.
        /// doSetVal copies it into _Value.
        /// </summary>
        private object _TempVal = null;
        private object _Value = null;
        public object Value
        {
            get
            {
                return _Value;
            }
            set
            {
                // The stored value may differ from the assigned one. Element and ServWritableProp
                // nodes convert it to ValueType, and if the conversion fails, _Value keeps its old
                // content.
                setValue(value);
                refreshToopTip();
            }
        }

        private Type _ValueType = null;
        public Type ValueType
        {
            get
            {
                return _ValueType;
            }
            // On Element nodes, ValueType must be set before Value, because setElementValue
            // converts to it. Nodes for which ShouldCancelUncheck is true are checked here.
            set
            {
                _ValueType = value;
                if (ShouldCancelUncheck)
                {
                    Checked = true;
                }
            }
        }

        private Array _ArrayObject;
        public Array ArrayObject
        {
            get
            {
                return _ArrayObject;
            }
            set
            {
                _ArrayObject = value;
            }
        }

        private int _ArrayIndex;
        public int ArrayIndex
        {
            get
            {
                return _ArrayIndex;
            }
            set
            {
                _ArrayIndex = value;
            }
        }
        private WebServTreeNodeType _NodeType;
        public WebServTreeNodeType NodeType
        {
            get
            {
                return _NodeType;
            }
            set
            {
                _NodeType = value;
            }
        }
 
        private string _nodeTitle;
        public string NodeTitle
        {
            get
            {
                return _nodeTitle;
            }
            set
            {
                _nodeTitle = value;
                // Element titles use the "<Name> value" form, and _Value as string leaves out any
                // value that is not a string.
                if (NodeType == WebServTreeNodeType.Element)
                {
                    Text = String.Format("<{0}> {1}",_nodeTitle, _Value as string);
                }
                else
                {
                    Text = _nodeTitle;
                }
            }
        }

        private PropertyInfo _propInfo;
        public PropertyInfo propInfo
        {
            get
            {
                return _propInfo;
            }
            set
            {
                _propInfo = value;
            }
        }

        private object _ContainerObject;
        public object ContainerObject
        {
            get
            {
                return _ContainerObject;
            }
            set
            {
                _ContainerObject = value;
            }
        }
        /// <summary>
        /// Parameters are writable only when their container says so; elements and writable service
        /// properties always are; every other node type is not.
        /// </summary>
        public bool Writable
        {
            get
            {
                return (_NodeType == WebServTreeNodeType.Parameter
                    && this._ParamContainer != null
                    && this._ParamContainer.isWritable) ||
                    _NodeType == WebServTreeNodeType.Element ||
                    _NodeType == WebServTreeNodeType.ServWritableProp;
            }
        }
        /// <summary>
        /// True for nodes that must stay checked: primitive parameters, elements whose ValueType is
        /// primitive, and every ServWritableProp. Type.IsPrimitive is false for string and decimal,
        /// so elements of those types can be unchecked.
        /// </summary>
        public bool ShouldCancelUncheck
        {
            get
            {
                if (_NodeType == WebServTreeNodeType.Parameter)
                {
                    return this._ParamContainer != null
                        && _ParamContainer.isPrimitive;
                }
                else if (_NodeType == WebServTreeNodeType.Element || _NodeType == WebServTreeNodeType.ArrayElement)
                {
                    return this._ValueType != null 
                        && this._ValueType.IsPrimitive;
                }else if (_NodeType ==  WebServTreeNodeType.ServWritableProp)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Checking writes the node's Value into its owner's property or array slot, and unchecking
        /// writes null there. The node keeps its own Value, so checking again restores it.
        /// Parameter nodes only toggle Active. ArgumentException is ignored; other errors are
        /// shown.
        /// </summary>
        public void setChecked(bool isChecked)
        {
            try
            {
                switch (NodeType)
                {
                    case WebServTreeNodeType.Container:
                    case WebServTreeNodeType.Element:
                    case WebServTreeNodeType.ServHierarchyProp:
                    case WebServTreeNodeType.Array:
                        if (propInfo != null && ContainerObject != null)
                        {
                            propInfo.SetValue(ContainerObject, isChecked ? this.Value : null, null);
                        }
                        break;
                    case WebServTreeNodeType.Parameter:
                        if (ParamContainer != null)
                        {

                            ParamContainer.Active = isChecked;
                        }
                        break;
                    case WebServTreeNodeType.ArrayElement:
                        if (ArrayObject != null)
                        {
                            ArrayObject.SetValue(isChecked ? this.Value : null,ArrayIndex);
                        }
                        break;
                }
                refreshToopTip();
            }
            catch(ArgumentException){}
            catch (Exception e)
            {
                Helper.displayError(e, typeof(ArgumentException), typeof(ArgumentNullException));
            }
        }

        private void doSetVal()
        {
            _Value = _TempVal;
        }

        /// <summary>
        /// Only a checked node writes to its owner. An unchecked element keeps the value in the
        /// node until setChecked(true) writes it.
        /// </summary>
        private void doSetElementPropVal()
        {
            try
            {
                if (propInfo != null && ContainerObject != null && Checked)
                {
                    propInfo.SetValue(ContainerObject, _TempVal, null);
                }
            }
            catch (Exception e)
            {
                Helper.displayError(e);
            }
        }
        /// <summary>
        /// Converts val to ValueType, then runs the actions in the order given; for Element nodes
        /// that writes the property and then updates the title. If conversion throws
        /// FormatException, for example "abc" for an Int32 element, the message names Int32 and
        /// nothing is stored or run.
        /// </summary>
        private void setElementValue(object val, params EmptyActionDelegate[] actions)
        {
            try
            {
                _Value = Helper.changeObjectType(_ValueType, val);

                // _TempVal takes the converted value, so the property receives, say, the Int32 42
                // rather than the string "42".
                _TempVal = _Value;

                foreach (EmptyActionDelegate emptyAction in actions)
                {
                    emptyAction();
                }
            }
            catch (FormatException)
            {
                Helper.displayError(String.Format("Incorrect format of parameter, it should be compatible with {0}", _ValueType.Name));
            }
            catch (Exception e)
            {
                Helper.displayError(e);
            }
        }
        private void setValue(object value)
        {
            try
            {
                _TempVal = value;
                switch (NodeType)
                {
                    case WebServTreeNodeType.Element:
                    case WebServTreeNodeType.ServWritableProp:
                        setElementValue(value,
                            new EmptyActionDelegate(doSetElementPropVal),
                            new EmptyActionDelegate(setElementTitle));

                        break;
                    case WebServTreeNodeType.Container:
                    case WebServTreeNodeType.ServHierarchyProp:
                    case WebServTreeNodeType.Array:
                        // Containers, arrays and hierarchy properties are stored unconverted. They
                        // are written to their owner only while the node is checked.
                        if (this.propInfo != null && ContainerObject != null && this.Checked)
                        {
                            propInfo.SetValue(ContainerObject, value, null);
                        }
                        doSetVal();
                        break;
                    case WebServTreeNodeType.ArrayElement:
                        // An array element is kept in the node only; setChecked writes its slot in
                        // ArrayObject.
                        doSetVal();
                        break;
                    case WebServTreeNodeType.Parameter:
                        // Without a container, nothing is stored. Otherwise the container receives
                        // the value and the two callbacks that commit it and refresh the title.
                        if(_ParamContainer != null)
                        _ParamContainer.setValue(value,
                            new EmptyActionDelegate(doSetVal), 
                            new EmptyActionDelegate(setElementTitle));
                        break;
                }
            }
            catch (Exception e)
            {
                Helper.displayError(e);
            }
        }

        private void setElementTitle()
        {
            try
            {
                // An empty value renders as "<Age />" and 42 as "<Age> 42 </Age>". The value is
                // first passed through Helper.TrimString with 40.
                if (_Value == null || Value.ToString() == "")
                {
                    Text = String.Format("<{0} />", _nodeTitle);
                }
                else
                {
                    Text = String.Format("<{0}> {1} </{0}>",
                        this._nodeTitle, Helper.TrimString(this._Value.ToString(),40));
                }
            }
            catch (Exception e)
            {
                Helper.displayError(e);
            }
        }

        private void refreshToopTip()
        {
            try
            {
                // Value as string shows only string values; an Int32 42 gives an empty Value line.
                ToolTipText = String.Format("Type: {0}\r\nName: {1}\r\nValue: {2}",
                    NodeType.ToString(), NodeTitle, Value as string);
            }
            catch (Exception e)
            {
                Helper.displayError(e);
            }
        }

        /// <summary>
        /// Needs ArrayObject to be set, as on ArrayElement nodes. For an array of 3, it makes an
        /// array of 4, copies slots 0 to 2, builds a new element with Helper.invokeConstructor and
        /// gives the returned node index 3. The new node is returned without being added to the
        /// tree.
        /// </summary>
        public WebServTreeNode doClone()
        {
            WebServTreeNode newNode = new WebServTreeNode(NodeTitle, NodeType, null, null);

            newNode.ValueType = ValueType;
            Array newArr = Array.CreateInstance(ArrayObject.GetType().GetElementType(), ArrayObject.Length + 1);
            for (int i = 0; i < ArrayObject.Length; i++)
            {
                newArr.SetValue(ArrayObject.GetValue(i), i);
            }
            object newObjVal = Helper.invokeConstructor(ArrayObject.GetType().GetElementType());
            newNode.ArrayObject =
                newArr;
            // The new element takes the new last slot, whichever element was cloned.
            newNode.ArrayIndex = ArrayObject.Length;
            newNode.Value = newObjVal;
            // This node, its sibling elements and their parent array node switch to the new array.
            // The parent's setter writes it into its property while the parent is checked.
            Array oldArr = ArrayObject;
            ArrayObject = newArr;

            // Siblings are matched by reference to the old array, so only elements of this same
            // array are moved to the new one.
            WebServTreeNode parent = Parent as WebServTreeNode;
            if (parent != null)
            {
                foreach (WebServTreeNode sibling in parent.Nodes)
                {
                    if (sibling.ArrayObject == oldArr)
                    {
                        sibling.ArrayObject = newArr;
                    }
                }
                parent.Value = newArr;
            }

            // The new element's children are rebuilt against the freshly built object, not copied
            // from this node's object.
            doCloneChildren(this, newNode, newObjVal);


            return newNode;
        }

        /// <summary>
        /// Rebuilds the node structure below parentFrom under parentTo, binding each new node to
        /// pParentContainerObj through the source node's property. Element children keep the source
        /// Value. Container children get a newly constructed object. An Array child starts without
        /// a value, and its element children bind it to a new array.
        /// </summary>
        private void doCloneChildren(WebServTreeNode parentFrom, WebServTreeNode parentTo, object pParentContainerObj)
        {
            foreach (WebServTreeNode child in parentFrom.Nodes)
            {
                switch (child.NodeType)
                {
                    case WebServTreeNodeType.Container:
                    case WebServTreeNodeType.Element:
                        WebServTreeNode objNode = new WebServTreeNode(child.NodeTitle, child.NodeType, pParentContainerObj, child.propInfo);
                        objNode.ValueType = child.ValueType;
                        if (child.NodeType == WebServTreeNodeType.Element)
                        {
                            objNode.Value = child.Value;
                        }
                        else
                        {
                            objNode.Value = Helper.invokeConstructor(child.ValueType);
                        }
                        parentTo.Nodes.Add(objNode);
                        doCloneChildren(child, objNode, objNode.Value);
                        break;
                    case WebServTreeNodeType.Array:
                        WebServTreeNode arrNode = new WebServTreeNode(child.NodeTitle, child.NodeType, pParentContainerObj, child.propInfo);
                        parentTo.Nodes.Add(arrNode);
                        // Array children get no container object, because their elements are
                        // reached through ArrayObject instead.
                        doCloneChildren(child, arrNode, null);
                        break;
                    case WebServTreeNodeType.ArrayElement:
                        WebServTreeNode arrElement = new WebServTreeNode(child.NodeTitle, child.NodeType, null, null);
                        // Each array element child gets its own one-slot array, which becomes the
                        // Array parent's Value. With several elements, the last one's array is the
                        // one that remains.
                        Array newArr = Array.CreateInstance(child.ArrayObject.GetType().GetElementType(), 1);
                        object newObjVal = Helper.invokeConstructor(child.ArrayObject.GetType().GetElementType());
                        arrElement.ArrayObject = newArr;
                        arrElement.Value = newObjVal;
                        parentTo.Value = newArr;
                        parentTo.Nodes.Add(arrElement);
                        doCloneChildren(child, arrElement, newObjVal);
                        break;
                }
            }
        }
        /// <summary>
        /// Only array elements can be cloned, since doClone works on ArrayObject.
        /// </summary>
        public bool Clonable
        {
            get {
                return NodeType == WebServTreeNodeType.ArrayElement;
            }
        }
    }
}
