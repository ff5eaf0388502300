using System;

using SoulEngine.Core;
using SoulEngine.Graphic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SoulEngine.Game
{
    /// <summary>
    /// classe permet de créer un plan pour l'effet de parallaxe
    /// </summary>
    public class CParallaxLayer : IUnloadable
    {
        //propriétés
        protected CSceneNode m_Node;
        protected CRenderable3D m_Renderable;
        protected String m_strTextureName;
        protected Texture2D m_Texture;
        protected Vector2 m_v2Position;
        protected Vector2 m_v2PositionInit;
        protected Vector2 m_v2Size;
        protected Vector2 m_v2MoveFactor;
        protected float m_fZ;
        /// <summary>
        /// Constructeur
        /// </summary>
        public CParallaxLayer()
        {
            m_Node = null;
            m_Renderable = null;
            m_strTextureName = "";
            m_Texture = null;
            m_v2PositionInit = Vector2.Zero;
            m_v2Position = Vector2.Zero;
            m_v2Size = Vector2.One;
            m_v2MoveFactor = Vector2.One;
            m_fZ = 0.0f;
        }
        /// <summary>
        /// assigne la position d'initialisation -> permet de lors calculer le premier affichage de la position
        /// </summary>
        /// <param name="a_v2Pos"></param>
        public void SetPositionInit(Vector2 a_v2Pos)
        {
            m_v2PositionInit = a_v2Pos;
            m_v2Position = a_v2Pos;
            if (m_Node != null)
            {
                m_Node.SetPosition(new Vector3(m_v2Position, m_fZ));
            }
        }
        /// <summary>
        /// assigne la position actuelle
        /// </summary>
        /// <param name="a_v2Pos"></param>
        public void SetPosition(Vector2 a_v2Pos)
        {
            m_v2Position = a_v2Pos;
            if (m_Node != null)
            {
                m_Node.SetPosition(new Vector3(m_v2Position, m_fZ));
            }
        }
        /// <summary>
        /// assigne la taille du plan
        /// </summary>
        /// <param name="a_v2Size"></param>
        public void SetSize(CGraphicManager a_GraphicMgr, CSceneTree a_SceneTree, Vector2 a_v2Size)
        {
            m_v2Size = a_v2Size;
            //graphique si déjà existant on met à jour les données
            if (m_Node != null)
            {
                // The old rectangle's children are dropped and unloaded before a new one is
                // attached to the same node.
                a_SceneTree.DetachChild(m_Node);
                m_Node.DetachAllChildren();
                m_Renderable.Unload();
                a_SceneTree.AttachChild(m_Node);
                m_Node.SetPosition(new Vector3(m_v2Position, m_fZ));
                // The blending and addressing settings are set again because they belong to the
                // old rectangle.
                m_Renderable = a_GraphicMgr.Create3DRectangle(m_v2Size.X, m_v2Size.Y, m_Node, m_Texture);
                m_Renderable.SetBlendingType(EBlendingType.Alpha);
                m_Renderable.SetTextureAdressMode(TextureAddressMode.Clamp);
            }
        }
        /// <summary>
        /// permet d'assigner la force de déplacement en x et en y
        /// </summary>
        /// <param name="a_v2MoveFactor"></param>
        public void SetMoveFactor(Vector2 a_v2MoveFactor)
        {
            m_v2MoveFactor = a_v2MoveFactor;
        }
        /// <summary>
        /// assigne la texture assigne également l'arbre de dessin (crée le plan)
        /// </summary>
        /// <param name="a_strTextureName"></param>
        /// <param name="a_Texture"></param>
        public void SetTexture(CGraphicManager a_GraphicMgr, CSceneTree a_SceneTree, String a_strTextureName, Texture2D a_Texture)
        {
            //si besoin met a jour
            if (m_Renderable != null)
            {
                m_Node.DetachAllChildren();
                m_Renderable.Unload();
                m_Renderable = null;
            }
            if (m_Node == null)
            {
                m_Node = new CSceneNode();
            }

            // Attaching runs even when the node already exists, so calling this twice with the
            // same tree may attach the node twice.
            a_SceneTree.AttachChild(m_Node);
            m_Node.SetPosition(new Vector3(m_v2Position, m_fZ));
            //crée le rectangle
            m_Renderable = a_GraphicMgr.Create3DRectangle(m_v2Size.X, m_v2Size.Y, m_Node, a_Texture);
            m_Renderable.SetBlendingType(EBlendingType.Alpha);
            m_Renderable.SetTextureAdressMode(TextureAddressMode.Clamp);
            m_strTextureName = a_strTextureName;
            m_Texture = a_Texture;
        }
        /// <summary>
        /// retourne le plan
        /// </summary>
        /// <returns></returns>
        public CRenderable3D GetRenderable()
        {
            return m_Renderable;
        }
        /// <summary>
        /// assigne la position en z du plan (permet de savoir si derriere ou devant les autres)
        /// </summary>
        /// <param name="a_fZ"></param>
        public void SetZ(float a_fZ)
        {
            m_fZ = a_fZ;
            if (m_Node != null)
            {
                m_Node.SetPosition(new Vector3(m_v2Position, m_fZ));
            }
        }
        /// <summary>
        /// retourne la position du plan
        /// </summary>
        /// <returns></returns>
        public Vector2 GetPosition()
        {
            return m_v2Position;
        }
        /// <summary>
        /// retourne la position d'initialisation du plan
        /// </summary>
        /// <returns></returns>
        public Vector2 GetPositionInit()
        {
            return m_v2PositionInit;
        }
        /// <summary>
        /// retourne la taille du plan
        /// </summary>
        /// <returns></returns>
        public Vector2 GetSize()
        {
            return m_v2Size;
        }
        /// <summary>
        /// retourne sa force de déplacement
        /// </summary>
        /// <returns></returns>
        public Vector2 GetMoveFactor()
        {
            return m_v2MoveFactor;
        }
        /// <summary>
        /// retourne sa position en z
        /// </summary>
        /// <returns></returns>
        public float GetZ()
        {
            return m_fZ;
        }
        /// <summary>
        /// retourne le nom de sa texture
        /// </summary>
        /// <returns></returns>
        public String GetTextureName()
        {
            return m_strTextureName;
        }
        /// <summary>
        /// retourne sa transparence
        /// </summary>
        /// <returns></returns>
        public byte GetAlpha()
        {
            return m_Renderable.GetColor().A;
        }
        /// <summary>
        /// assigne sa transparence
        /// </summary>
        /// <param name="a_iAlpha"></param>
        public void SetAlpha(byte a_iAlpha)
        {
            Color NewColor = m_Renderable.GetColor();
            NewColor.A = a_iAlpha;
            m_Renderable.SetColor(NewColor);
        }
        /// <summary>
        /// assigne l'adressage de la texture (normalisé)
        /// </summary>
        /// <param name="a_fUMin"></param>
        /// <param name="a_fUMax"></param>
        /// <param name="a_fVMin"></param>
        /// <param name="a_fVMax"></param>
        public void SetTextureUV(float a_fUMin, float a_fUMax, float a_fVMin, float a_fVMax)
        {
            m_Renderable.SetTextureUV(a_fUMin, a_fUMax, a_fVMin, a_fVMax);
        }
        /// <summary>
        /// retourne l'adressage
        /// </summary>
        /// <returns></returns>
        public Vector4 GetTextureUV()
        {
            return m_Renderable.GetTextureUV();
        }
        /// <summary>
        /// permet de changer la priorité
        /// </summary>
        /// <param name="a_ePriority"></param>
        public void SetPriority(EGraphicPriority a_ePriority)
        {
            m_Renderable.SetPriority(a_ePriority);
        }
        /// <summary>
        /// retourne la priorité
        /// </summary>
        /// <returns></returns>
        public EGraphicPriority GetPriority()
        {
            return m_Renderable.GetPriority();
        }
        /// <summary>
        /// permet de déplacer le plan
        /// </summary>
        /// <param name="a_v2Move"></param>
        public void Move(Vector2 a_v2Move)
        {
            m_v2Position += a_v2Move * m_v2MoveFactor;
            if (m_Node != null)
            {
                m_Node.SetPosition(new Vector3(m_v2Position, m_fZ));
            }
        }
        /// <summary>
        /// décharge le plan
        /// </summary>
        public void Unload()
        {
            if (m_Node != null)
            {
                m_Node.GetParent().DetachChild(m_Node);
                m_Node.DetachAllChildren();
                m_Renderable.Unload();
            }
            m_Node = null;
            m_Renderable = null;
        }

        /// <summary>
        /// Goes back to the position given to SetPositionInit, and to zero if it was never called.
        /// </summary>
        public void ResetPosition()
        {
            m_v2Position = m_v2PositionInit;
            if (m_Node != null)
            {
                m_Node.SetPosition(new Vector3(m_v2Position, m_fZ));
            }
        }
    }
}
