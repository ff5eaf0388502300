/*
 * Keeps an ordered list of CParallaxLayer objects and one position for the whole set, and moves
 * every layer by the same displacement whenever that position changes. SetPosition turns an
 * absolute position into a displacement from the stored one, while Move takes the displacement
 * directly; both hand it to UpdateParallax and then update the stored position. Adding, inserting
 * and replacing a layer all configure it through the same sequence of setters, which need the
 * graphic manager and scene tree for size and texture. Removing and unloading release layers
 * before dropping them from the list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using SoulEngine.Core;
using SoulEngine.Graphic;

namespace SoulEngine.Game
{
    public class CParallax : IUnloadable
    {
        /// <summary>
        /// Accumulated offset of the whole set; layers are moved by changes to it and are never
        /// placed at it directly.
        /// </summary>
        protected Vector2 m_v2Position;
        /// <summary>
        /// List order is layer order, and the indexes passed to get, set, insert and remove refer
        /// to it; an out of range index throws from List.
        /// </summary>
        protected List<CParallaxLayer> m_lLayers;

        public CParallax()
        {
            m_v2Position = Vector2.Zero;
            m_lLayers = new List<CParallaxLayer>();
        }

        public CParallaxLayer GetLayer(int a_iIndex)
        {
            return m_lLayers[a_iIndex];
        }

        public int GetLayerNb()
        {
            return m_lLayers.Count;
        }

        /// <summary>
        /// Moves the layers as Move does, by the new position minus the old.
        /// </summary>
        public void SetPosition(Vector2 a_v2Pos)
        {
            Vector2 v2Move = a_v2Pos - m_v2Position;
            // E.g. a stored (10, 0) and a new (15, 0) move every layer by (5, 0); passing the
            // stored position again moves nothing.
            UpdateParallax(v2Move);
            m_v2Position = a_v2Pos;
        }

        public void Move(Vector2 a_v2Move)
        {
            UpdateParallax(a_v2Move);
            m_v2Position += a_v2Move;
        }

        /// <summary>
        /// Calling this directly moves the layers but leaves m_v2Position unchanged, so a later
        /// SetPosition measures from the position before that move.
        /// </summary>
        public void UpdateParallax(Vector2 a_v2Move)
        {
            foreach(CParallaxLayer Layer in m_lLayers)
            {
                // Every layer receives the same displacement; this class applies no move factor of
                // its own.
                Layer.Move(a_v2Move);
            }
        }

        public void Unload()
        {
            foreach(CParallaxLayer Layer in m_lLayers)
            {
                Layer.Unload();
            }
            
            // After clearing, the parallax is empty but can take new layers; m_v2Position is kept.
            m_lLayers.Clear();
        }

        public void AddLayer(CGraphicManager a_GraphicMgr, 
                             CSceneTree a_SceneTree, 
                             Vector2 a_v2Pos, 
                             Vector2 a_v2Size,
                             float a_fZ, 
                             Vector2 a_v2MoveFactor,
                             String a_strTextureName,
                             Texture2D a_Texture)
        {
            CParallaxLayer Layer = new CParallaxLayer();
            Layer.SetPositionInit(a_v2Pos);
            // The same setter order is used for every new or replaced layer; size and texture take
            // the graphic manager and scene tree.
            Layer.SetSize(a_GraphicMgr, a_SceneTree, a_v2Size);
            Layer.SetZ(a_fZ);
            Layer.SetMoveFactor(a_v2MoveFactor);
            Layer.SetTexture(a_GraphicMgr, a_SceneTree, a_strTextureName, a_Texture);

            m_lLayers.Add(Layer);
        }

        public void RemoveLayer(int a_iIndex)
        {
            // The layer is unloaded while still in the list; a bad index throws here before
            // anything is removed.
            m_lLayers[a_iIndex].Unload();
            m_lLayers.RemoveAt(a_iIndex);
        }

        public void SetLayer(CGraphicManager a_GraphicMgr,
                             CSceneTree a_SceneTree, 
                             int a_iLayerIndex,
                             Vector2 a_v2Pos, 
                             Vector2 a_v2Size,
                             float a_fZ, 
                             Vector2 a_v2MoveFactor,
                             String a_strTextureName,
                             Texture2D a_Texture)
        {
            // Reconfigures the existing layer object in place, keeping its index; it is not
            // unloaded first.
            CParallaxLayer Layer = m_lLayers[a_iLayerIndex];
            Layer.SetPositionInit(a_v2Pos);
            Layer.SetSize(a_GraphicMgr, a_SceneTree, a_v2Size);
            Layer.SetZ(a_fZ);
            Layer.SetMoveFactor(a_v2MoveFactor);
            Layer.SetTexture(a_GraphicMgr, a_SceneTree, a_strTextureName, a_Texture);
        }

        public void InsertLayer(CGraphicManager a_GraphicMgr, 
                                CSceneTree a_SceneTree, 
                                int a_iLayerIndex, 
                                Vector2 a_v2Pos, 
                                Vector2 a_v2Size,
                                float a_fZ, 
                                Vector2 a_v2MoveFactor,
                                String a_strTextureName,
                                Texture2D a_Texture)
        {
            CParallaxLayer Layer = new CParallaxLayer();
            Layer.SetPositionInit(a_v2Pos);
            Layer.SetSize(a_GraphicMgr, a_SceneTree, a_v2Size);
            Layer.SetZ(a_fZ);
            Layer.SetMoveFactor(a_v2MoveFactor);
            Layer.SetTexture(a_GraphicMgr, a_SceneTree, a_strTextureName, a_Texture);

            // An index equal to the layer count appends; later layers shift up by one.
            m_lLayers.Insert(a_iLayerIndex, Layer);
        }

        public void ResetPosition()
        {
            // Clears only the set's own offset; each layer resets through its own ResetPosition.
            m_v2Position = Vector2.Zero;
            foreach(CParallaxLayer Layer in m_lLayers)
            {
                Layer.ResetPosition();
            }
        }
    }
}
