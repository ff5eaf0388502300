namespace SoulEngine.Core
{
    /// <summary>
    /// A node of a tree: it knows its parent and can let a child go.
    /// </summary>
    public interface INode
    {
        INode GetParent();
        void SetParent(INode a_Node);
        void DetachChild(INode a_Node);
    }
}
