/*
 * Draws an XNA model at the place given by an attached scene node, and records a visibility flag
 * and a draw priority for the renderer. Draw sets each mesh effect's lighting and world matrix
 * from the node's world direction, scale and world position, then draws the mesh, so SetModel and
 * SetSceneNode must both be called first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Core;

namespace SoulEngine.Graphic
{
    public class CModel : IRenderable, IDrawable, IUnloadable, IObjectMovable
    {
        #region IUnloadable Members

        public void Load()
        {
        }

        public void Unload()
        {
        }

        #endregion

        #region IRenderable Functions

        public bool IsVisible()
        {
            return m_bIsVisible;
        }

        public void SetVisibility(bool a_bIsVisible)
        {
            m_bIsVisible = a_bIsVisible;
        }

        public void SetPriority(EGraphicPriority a_ePriority)
        {
            m_ePriority = a_ePriority;
        }

        public EGraphicPriority GetPriority()
        {
            return m_ePriority;
        }

        #endregion

        #region IDrawable Members

        public void Draw()
        {

            // Draw does nothing until SetVisibility(true) is called, since the flag starts false.
            // It also does nothing while the model or the node is unset.
            if (m_bIsVisible && m_Model != null && m_SceneNode != null)
            {
                foreach (ModelMesh mesh in m_Model.Meshes)
                {

                    // The foreach casts every effect to BasicEffect, so a mesh with any other
                    // effect type throws InvalidCastException here.
                    foreach (BasicEffect effect in mesh.Effects)
                    {

                        effect.EnableDefaultLighting();
                        
                        effect.PreferPerPixelLighting = true;

                        // The node's world direction supplies the Euler angles: Y is yaw, X is
                        // pitch and Z is roll. With XNA's row vectors, the vertices are rotated,
                        // then scaled, then moved to the world position.
                        effect.World = Matrix.CreateFromYawPitchRoll(m_SceneNode.GetDirectionWorld().Y,
                                                                    m_SceneNode.GetDirectionWorld().X,
                                                                    m_SceneNode.GetDirectionWorld().Z)
                                        * Matrix.CreateScale(m_SceneNode.GetScale())
                                        * Matrix.CreateTranslation(m_SceneNode.GetPositionWorld());

                    }

                    mesh.Draw();
                }
            }
        }

        #endregion

        #region IObjectMovable Functions

        public CSceneNode GetSceneNode()
        {
            return m_SceneNode;
        }               

        public void SetSceneNode(CSceneNode a_SceneNode) 
        {
            m_SceneNode = a_SceneNode;
        }
        
        #endregion

        #region accessors

        public Model GetModel()
        {
            return m_Model;
        }

        public void SetModel(Model a_Model)
        {
            m_Model = a_Model;
        }

        #endregion

        protected Model m_Model;
        protected bool m_bIsVisible;
        protected CSceneNode m_SceneNode;
        protected EGraphicPriority m_ePriority = EGraphicPriority.Normal;
    }
}
