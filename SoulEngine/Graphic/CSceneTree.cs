using Microsoft.Xna.Framework;

namespace SoulEngine.Graphic
{
    /// <summary>
    /// The root of the scene graph: the one node without a parent that every CSceneNode hangs on.
    /// The tree last constructed is the one GetInstance hands out.
    /// </summary>
    public class CSceneTree : CSceneNode
    {
        private static CSceneTree m_Instance;

        public CSceneTree()
        {
            m_Instance = this;
        }

        public static CSceneTree GetInstance()
        {
            if (m_Instance == null)
                new CSceneTree();
            return m_Instance;
        }

        /// <summary>
        /// Pushes the world matrices down from the root to every node.
        /// </summary>
        public void UpdateAllSceneNodes()
        {
            UpdateMatrixWorld(Matrix.Identity);
        }
    }
}
