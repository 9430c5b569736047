namespace WebServiceGenericTool
{
    /// <summary>
    /// The kind of slot a WebServTreeNode is bound to. The names double as the tree's image keys.
    /// </summary>
    public enum WebServTreeNodeType
    {
        Element,
        Container,
        Array,
        ArrayElement,
        Parameter,
        ServWritableProp,
        ServHierarchyProp
    }

    /// <summary>
    /// An action run after a value has been accepted, such as committing it or refreshing a title.
    /// </summary>
    public delegate void EmptyActionDelegate();
}
