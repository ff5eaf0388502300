/*
 * Holds the game's shared graphics state in one instance: the device manager, sprite batch,
 * primitive batch, basic effects, view and projection matrices and a list of registered drawables.
 * Setup runs in order: InitializeGraphicManager first, then CreateEffects and CreateBatch once the
 * device exists. Each frame, PreRender begins the sprite batch, Render walks the drawable list
 * priority by priority and switches blend states, and PostRender ends the last batch. The factory
 * methods build 2D quads and 3D rectangles and register them, so they are drawn every frame until
 * UnregisterDrawable removes them.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SoulEngine.Graphic
{
    public class CGraphicManager
    {
        public const float PLATFORM_SAFE_ZONE_RATIO = 0.92f;
        protected GraphicsDeviceManager m_GraphicsDeviceMgr;
        protected SpriteBatch m_SpriteBatch;
        /// <summary>
        /// One effect per EEffectType value; the array is sized by the enum's Number entry, and
        /// entries stay null until CreateEffects runs.
        /// </summary>
        protected BasicEffect[] m_aEffects = new BasicEffect[(int)EEffectType.Number];
        protected CPrimitiveBatch m_PrimitiveBatch;
        protected ContentManager m_ContentManager;
        /// <summary>
        /// Accessed only under a lock on itself, so registration from another thread cannot change
        /// the list while a render loop enumerates it.
        /// </summary>
        List<IDrawable> m_vDrawable = new List<IDrawable>();
        protected Color m_ColorClear = Color.Black;

        protected Matrix m_MatrixView;
        protected Matrix m_MatrixProjection;

        /// <summary>
        /// Created during type initialization, so GetInstance returns the same object from the
        /// first call on, before any graphics setup.
        /// </summary>
        private static readonly CGraphicManager m_Instance = new CGraphicManager();
        #region geters
        public static CGraphicManager GetInstance()
        {
            return m_Instance;
        }
        #endregion

        /// <summary>
        /// Disposes the effects only; CreateEffects must have run first, since a null entry would
        /// throw here.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < (int)EEffectType.Number; ++i)
                m_aEffects[i].Dispose();
        }
        public void SetMatrixView(Matrix a_Matrix) { m_MatrixView = a_Matrix; }
        public Matrix GetMatrixView() { return m_MatrixView; }
        public void SetMatrixProjection(Matrix a_Matrix) { m_MatrixProjection = a_Matrix; }
        public Matrix GetMatrixProjection() { return m_MatrixProjection; }
        public BasicEffect GetEffect(EEffectType a_eEffect) { return m_aEffects[(int)a_eEffect]; }
        /// <summary>
        /// Only creates the device manager and keeps the game's content manager; the GraphicsDevice
        /// is not ready yet, so effects and batches are created later through CreateEffects and
        /// CreateBatch.
        /// </summary>
        public void InitializeGraphicManager(Game a_Game)
        {
            m_GraphicsDeviceMgr = new GraphicsDeviceManager(a_Game);

            m_ContentManager = a_Game.Content;
        }

        public void CreateEffects()
        {
            for (int i = 0; i < (int)EEffectType.Number; ++i)
            {
                m_aEffects[i] = new BasicEffect(m_GraphicsDeviceMgr.GraphicsDevice);
            }
        }
        public void CreateBatch()
        {
            m_SpriteBatch = new SpriteBatch(m_GraphicsDeviceMgr.GraphicsDevice);
            m_PrimitiveBatch = new CPrimitiveBatch(m_GraphicsDeviceMgr.GraphicsDevice);
        }

        #region geters

        public GraphicsDeviceManager GetGraphicsDeviceManager() { return m_GraphicsDeviceMgr; }
        public SpriteBatch GetSpriteBatch() { return m_SpriteBatch; }
        public CPrimitiveBatch GetPrimitiveBatch() { return m_PrimitiveBatch; }
        public ContentManager GetContentManager() { return m_ContentManager; }

        #endregion

        #region seters

        public void SetGraphicsDeviceManager(GraphicsDeviceManager a_GraphicDeviceMgr) { m_GraphicsDeviceMgr = a_GraphicDeviceMgr; }
        public void SetSpriteBatch(SpriteBatch a_SpriteBatch) { m_SpriteBatch = a_SpriteBatch; }
        public void SetPrimitiveBatch(CPrimitiveBatch a_PrimitiveBatch) { m_PrimitiveBatch = a_PrimitiveBatch; }


        public void SetColorClear(Color a_ColorClear) { m_ColorClear = a_ColorClear; }
        #endregion
        /// <summary>
        /// Leaves the sprite batch begun with non-premultiplied alpha and back-to-front sorting;
        /// Render draws into this batch and ends it itself.
        /// </summary>
        public void PreRender(bool a_bClear)
        {
            if (a_bClear)
                m_GraphicsDeviceMgr.GraphicsDevice.Clear(m_ColorClear);
            m_SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);
        }

        /// <summary>
        /// Draws in three passes: priorities from Background up to, but not including, Normal in
        /// the batch PreRender opened; then Additive2d drawables in an additive batch; then
        /// priorities from HUDDepth up to, but not including, HUDTop in a new non-premultiplied
        /// batch, which PostRender must end.
        /// </summary>
        public void Render()
        {
            // Each priority value scans the whole list, so order follows priority first and
            // registration order second, though BackToFront sorting still reorders sprites by
            // layer depth within one batch.
            for (int i = (int)EGraphicPriority.Background; i < (int)EGraphicPriority.Normal; ++i)
            {
                lock (m_vDrawable)
                    foreach (IDrawable drawable in m_vDrawable)
                    {
                        if ((int)drawable.GetPriority() == i)
                            drawable.Draw();
                    }
            }
            m_SpriteBatch.End();

            m_SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive);
            {
                lock (m_vDrawable)
                    foreach (IDrawable drawable in m_vDrawable)
                    {
                        if (drawable.GetPriority() == EGraphicPriority.Additive2d)
                        {
                            drawable.Draw();
                        }
                    }
                m_SpriteBatch.End();

                m_SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);

                for (int i = (int)EGraphicPriority.HUDDepth; i < (int)EGraphicPriority.HUDTop; ++i)
                {
                    lock (m_vDrawable)
                        foreach (IDrawable drawable in m_vDrawable)
                        {
                            if ((int)drawable.GetPriority() == i)
                                drawable.Draw();
                        }
                }
            }
        }


        /// <summary>
        /// Draws priorities in the half-open range from min to max, lowest first; it neither begins
        /// nor ends the sprite batch, so the caller sets the batch state. Equal min and max draw
        /// nothing.
        /// </summary>
        public void Render(EGraphicPriority a_ePriorityMin, EGraphicPriority a_ePriorityMax)
        {
            for (int i = (int)a_ePriorityMin; i < (int)a_ePriorityMax; ++i)
            {
                lock (m_vDrawable)
                    foreach (IDrawable drawable in m_vDrawable)
                    {
                        if ((int)drawable.GetPriority() == i)
                            drawable.Draw();
                    }
            }
        }
        /// <summary>
        /// Draws only the drawables whose priority equals the given one, in registration order.
        /// </summary>
        public void Render(EGraphicPriority a_ePriority)
        {
            lock (m_vDrawable)
                foreach (IDrawable drawable in m_vDrawable)
                {
                    if (drawable.GetPriority() == a_ePriority)
                        drawable.Draw();
                }
        }
        public void PostRender()
        {
            m_SpriteBatch.End();
        }

        /// <summary>
        /// No duplicate check: registering the same object twice makes it draw twice per pass.
        /// </summary>
        public void RegisterDrawable(IDrawable a_Drawable)
        {
            lock (m_vDrawable)
            {
                m_vDrawable.Add(a_Drawable);
            }
        }

        /// <summary>
        /// List.Remove drops only the first match and does nothing if the object was never
        /// registered.
        /// </summary>
        public void UnregisterDrawable(IDrawable a_Drawable)
        {
            lock (m_vDrawable)
            {
                m_vDrawable.Remove(a_Drawable);
            }
        }

        /// <summary>
        /// Builds a rectangle centred on the node's origin in its XY plane, as two triangles
        /// sharing the top-left and bottom-right corners. Example: length 4 and height 2 give
        /// corners at x = ±2, y = ±1. A null texture name skips loading; the renderable is
        /// registered before it is returned.
        /// </summary>
        public CRenderable3D Create3DRectangle(float a_fLenght, float a_fHeight, CSceneNode a_Node, string a_TextureName)
        {
            CRenderable3D renderable = new CRenderable3D();

            renderable.Load();

            if (a_TextureName != null)
            {
                renderable.LoadTexture(a_TextureName);
            }

            renderable.SetSceneNode(a_Node);

            float lenght = 0.5f * a_fLenght;
            float height = 0.5f * a_fHeight;

            VertexPositionColorTexture[] aVertices = new VertexPositionColorTexture[6];

            // Top-left maps to UV (0,0) and bottom-right to (1,1), so the texture appears upright
            // with V growing downward.
            aVertices[0] = new VertexPositionColorTexture(new Vector3(-lenght, height, 0.0f), Color.White, new Vector2(0.0f, 0.0f));
            aVertices[1] = new VertexPositionColorTexture(new Vector3(lenght, -height, 0.0f), Color.White, new Vector2(1.0f, 1.0f));
            aVertices[2] = new VertexPositionColorTexture(new Vector3(-lenght, -height, 0.0f), Color.White, new Vector2(0.0f, 1.0f));
            aVertices[3] = new VertexPositionColorTexture(new Vector3(-lenght, height, 0.0f), Color.White, new Vector2(0.0f, 0.0f));
            aVertices[4] = new VertexPositionColorTexture(new Vector3(lenght, height, 0.0f), Color.White, new Vector2(1.0f, 0.0f));
            aVertices[5] = new VertexPositionColorTexture(new Vector3(lenght, -height, 0.0f), Color.White, new Vector2(1.0f, 1.0f));

            renderable.SetVertices(aVertices);

            RegisterDrawable(renderable);
            return renderable;
        }

        /// <summary>
        /// Same geometry as the overload above, but takes an already loaded texture instead of a
        /// name; null leaves the texture unset.
        /// </summary>
        public CRenderable3D Create3DRectangle(float a_fLenght, float a_fHeight, CSceneNode a_Node, Texture2D a_Texture)
        {
            CRenderable3D renderable = new CRenderable3D();

            renderable.Load();

            if (a_Texture != null)
            {
                renderable.SetTexture(a_Texture);
            }

            renderable.SetSceneNode(a_Node);

            float lenght = 0.5f * a_fLenght;
            float height = 0.5f * a_fHeight;

            VertexPositionColorTexture[] aVertices = new VertexPositionColorTexture[6];

            aVertices[0] = new VertexPositionColorTexture(new Vector3(-lenght, height, 0.0f), Color.White, new Vector2(0.0f, 0.0f));
            aVertices[1] = new VertexPositionColorTexture(new Vector3(lenght, -height, 0.0f), Color.White, new Vector2(1.0f, 1.0f));
            aVertices[2] = new VertexPositionColorTexture(new Vector3(-lenght, -height, 0.0f), Color.White, new Vector2(0.0f, 1.0f));
            aVertices[3] = new VertexPositionColorTexture(new Vector3(-lenght, height, 0.0f), Color.White, new Vector2(0.0f, 0.0f));
            aVertices[4] = new VertexPositionColorTexture(new Vector3(lenght, height, 0.0f), Color.White, new Vector2(1.0f, 0.0f));
            aVertices[5] = new VertexPositionColorTexture(new Vector3(lenght, -height, 0.0f), Color.White, new Vector2(1.0f, 1.0f));

            renderable.SetVertices(aVertices);

            RegisterDrawable(renderable);
            return renderable;
        }

        /// <summary>
        /// Positions and sizes a 2D quad and registers it; with the default null name no texture is
        /// loaded.
        /// </summary>
        public CRenderable2DQuad Create2DQuad(Vector2 a_v2Pos, Vector2 a_v2Size, string a_TextureName = null)
        {
            CRenderable2DQuad renderable = new CRenderable2DQuad();

            if (a_TextureName != null)
            {
                renderable.LoadTexture(a_TextureName);
            }

            renderable.SetPosition(a_v2Pos);

            renderable.SetSize(a_v2Size);

            RegisterDrawable(renderable);
            return renderable;
        }
        /// <summary>
        /// Same as the overload above but takes a loaded texture, so several quads can share one
        /// texture without loading it again.
        /// </summary>
        public CRenderable2DQuad Create2DQuad(Vector2 a_v2Pos, Vector2 a_v2Size, Texture2D a_Texture)
        {
            CRenderable2DQuad renderable = new CRenderable2DQuad();

            if (a_Texture != null)
            {
                renderable.SetTexture(a_Texture);
            }

            renderable.SetPosition(a_v2Pos);

            renderable.SetSize(a_v2Size);

            RegisterDrawable(renderable);
            return renderable;
        }
    }
}
