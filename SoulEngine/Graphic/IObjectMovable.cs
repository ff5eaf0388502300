namespace SoulEngine.Graphic
{
    ///
    /// Interface IObjectMovable
    ///
    /// Decrit l'interface minimum d'un objet pouvant
    /// être attaché à un noeud d'une SceneGraph
    ///
    public interface IObjectMovable
    {
        /// <summary>
        /// May be null until SetSceneNode is called; drawing needs it set.
        /// </summary>
        CSceneNode GetSceneNode();
        void SetSceneNode(CSceneNode a_SceneNode);
    }
}
