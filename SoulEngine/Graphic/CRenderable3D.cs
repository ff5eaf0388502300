/*
 * Draws a vertex-colored, optionally textured triangle list through an XNA BasicEffect, placed in
 * the world by the CSceneNode it is attached to. Load must run before Draw to fetch the effect
 * from the CGraphicManager singleton, and a scene node and a vertex array must be set first too;
 * Unload detaches the node and unregisters the object from the manager. The texture-coordinate
 * setters assume a six-vertex quad of two triangles and keep a left-to-right flag so U can be
 * mirrored and mirrored back. Draw sets blend, sampler, depth and fog state from the fields on
 * each call.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SoulEngine.Graphic
{
    ///
    /// Represente une primitive graphique dans le moteur.
    /// Elle sait comment se rendre (methode Draw).
    /// Elle sait se charger et se decharger.
    /// Elle connait son type de vertex declaration.
    /// Elle connait son effet.
    /// 
    public class CRenderable3D : IRenderable, IDrawable, IObjectMovable, ITexturedObject
    {
        /// <summary>
        /// Filled by Load; Draw dereferences it, so calling Draw before Load throws a
        /// NullReferenceException.
        /// </summary>
        protected BasicEffect m_Effect;

        /// <summary>
        /// May stay null; Draw then switches texturing off on the effect instead of failing.
        /// </summary>
        protected Texture2D       m_Texture;
        /// <summary>
        /// Draw sends Length / 3 triangles, so the length should be a multiple of three; the UV
        /// methods index slots 0 to 5 and need at least six entries.
        /// </summary>
        protected VertexPositionColorTexture[] m_Vertices;
        /// <summary>
        /// The layout of m_Vertices.
        /// </summary>
        protected VertexDeclaration m_VertexDecl;

        /// <summary>
        /// The fog fields are read only in Draw, which enables BasicEffect fog from distance 0 up
        /// to m_fFogDistEnd when this flag is set.
        /// </summary>
        protected bool m_bFogEnabled;
        protected Vector3 m_v3FogColor;
        protected float   m_fFogDistEnd;

        /// <summary>
        /// Not set in the constructor, so it starts as Alpha, the first enum value.
        /// </summary>
        protected EBlendingType m_eBlendingType;

        //
        // Manage IObjectMovable
        //
        protected CSceneNode m_SceneNode;
        public CSceneNode GetSceneNode()
        {
            return m_SceneNode;
        }
        public void SetSceneNode(CSceneNode a_SceneNode)
        {
            m_SceneNode = a_SceneNode;
        }
        

        // Left to Right => True
        // Right to Left => False
        protected bool m_bLeftToRight = true;
        
        /// <summary>
        /// Checked at the top of Draw; IsVisible and GetVisibility both return this same flag.
        /// </summary>
        protected bool m_bIsVisible = true;
        
        /// <summary>
        /// Particle is the only value that changes Draw here: it makes depth read-only for this
        /// object.
        /// </summary>
        protected EGraphicPriority m_ePriority = EGraphicPriority.Normal;
        
        /// <summary>
        /// Draw applies this to the U axis only; V keeps whatever sampler 0 already had.
        /// </summary>
        protected TextureAddressMode m_TextureAdressMode = TextureAddressMode.Clamp;

        

        /// <summary>
        /// Leaves fog off, white and ending at 25 units; the effect, texture and vertices stay null
        /// until Load, a texture setter and SetVertices are called.
        /// </summary>
        public CRenderable3D()
        {
            m_VertexDecl = VertexPositionColorTexture.VertexDeclaration;

            m_bFogEnabled = false;
            m_v3FogColor = new Vector3(1.0f, 1.0f, 1.0f);
            m_fFogDistEnd = 25.0f;
        }

        public void Load()
        {
            CGraphicManager l_GraphicManager = CGraphicManager.GetInstance();

            m_Effect = l_GraphicManager.GetEffect(EEffectType.Normal);
        }

        public void LoadTexture(string a_TextureName)
        {
            CGraphicManager l_GraphicManager = CGraphicManager.GetInstance();

            // a_TextureName is a content asset name; a missing asset makes ContentManager.Load
            // throw.
            m_Texture = l_GraphicManager.GetContentManager().Load<Texture2D>(a_TextureName);
        }

        public void SetTexture(Texture2D a_Texture)
        {
            m_Texture = a_Texture;
        }

        public void SetBlendingType(EBlendingType a_eBT)
        {
            m_eBlendingType = a_eBT;
        }

        public Texture2D GetTexture()
        {
            return (m_Texture);
        }

        public void SetTextureAdressMode(TextureAddressMode a_TextureAddMode)
        {
            m_TextureAdressMode = a_TextureAddMode;
        }

        public void Unload()
        {
            // m_SceneNode must already be set; a node with no parent is just unregistered below.
            if(m_SceneNode.GetParent() != null)
            {
                m_SceneNode.GetParent().DetachChild(m_SceneNode);
            }

            CGraphicManager l_GraphicManager = CGraphicManager.GetInstance();
            l_GraphicManager.UnregisterDrawable(this);
        }

        public void SetFogEnabled(bool a_bVal)
        {       
            m_bFogEnabled = a_bVal;
        }

        public void SetFogColor(Vector3 a_vColor)
        {
            m_v3FogColor = a_vColor;
        }

        public void SetFogEndDist(float a_fDist)
        {
            m_fFogDistEnd = a_fDist;
        }

        /// <summary>
        /// Sets device render state (blending, depth, sampler 0) on every call and only resets
        /// the blend state at the end, so later draws inherit the rest.
        /// </summary>
        public void Draw()
        {
            // Returning this early leaves the device states from the previous draw untouched.
            if (IsVisible() == false)
            {
                return;
            }

            CGraphicManager l_GraphicManager = CGraphicManager.GetInstance();

            // View, projection, world, texture, fog and vertex color are all written onto the
            // effect on every call, so they reflect this object at draw time.
            m_Effect.View = l_GraphicManager.GetMatrixView();
            m_Effect.Projection = l_GraphicManager.GetMatrixProjection();

            GraphicsDeviceManager l_DeviceManager = l_GraphicManager.GetGraphicsDeviceManager();

            // The placement comes from the scene node, so moving the node moves the drawing
            // without changing the vertices.
            m_Effect.World = m_SceneNode.GetMatrixWorld();

            if (m_Texture != null)
                m_Effect.TextureEnabled = true;
            else
                m_Effect.TextureEnabled = false;

            m_Effect.Texture = m_Texture;

            if (m_bFogEnabled)
            {
                m_Effect.FogEnabled = true;
                
                m_Effect.FogColor   = m_v3FogColor;
                // Fog grows linearly from 0 to full at FogEnd; with the default 25, a point 12.5
                // units away gets about half fog color.
                m_Effect.FogStart   = 0.0f;
                m_Effect.FogEnd     = m_fFogDistEnd;
            }
            else
            {
                m_Effect.FogEnabled = false;
            }

            

            if (m_eBlendingType == EBlendingType.Alpha)
            {
                // Source colors are weighted by their alpha during blending, so textures need not
                // be premultiplied.
                l_DeviceManager.GraphicsDevice.BlendState = BlendState.NonPremultiplied;
            }
            else if(m_eBlendingType == EBlendingType.Additive)
            {
                // Source color is added to what is already drawn, so overlapping parts brighten.
                l_DeviceManager.GraphicsDevice.BlendState = BlendState.Additive;

            }

            // A fresh state each draw: only AddressU follows m_TextureAdressMode, AddressV is
            // copied from sampler 0's current state, and filtering and the rest take SamplerState
            // defaults.
            SamplerState l_Sampler = new SamplerState();
            l_Sampler.AddressU = m_TextureAdressMode;
            l_Sampler.AddressV = l_DeviceManager.GraphicsDevice.SamplerStates[0].AddressV;
            l_DeviceManager.GraphicsDevice.SamplerStates[0] = l_Sampler;

            if (m_ePriority == EGraphicPriority.Particle)
            {
                // Particles test against depth but do not write it, so they do not hide each
                // other.
                l_DeviceManager.GraphicsDevice.DepthStencilState = DepthStencilState.DepthRead;
            }
            else
            {
                l_DeviceManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            }
            

            // Vertex colors, as set by SetColor, are always multiplied into the output.
            m_Effect.VertexColorEnabled = true;

            // Apply comes after every effect and device change above so pass 0 uses them.
            m_Effect.CurrentTechnique.Passes[0].Apply();
            // Six vertices give 6 / 3 = 2 triangles; vertices past a multiple of three are not
            // drawn.
            l_DeviceManager.GraphicsDevice.DrawUserPrimitives<VertexPositionColorTexture>(
                PrimitiveType.TriangleList, m_Vertices, 0, m_Vertices.Length / 3);

            l_DeviceManager.GraphicsDevice.BlendState = BlendState.Opaque;
        }


        public bool IsVisible()
        {
            return (m_bIsVisible);
        }

        public void SetVisibility(bool a_bIsVisible)
        {
            m_bIsVisible = a_bIsVisible;
        }

        public bool GetVisibility()
        {
            return m_bIsVisible;
        }

        public void SetVertices(VertexPositionColorTexture[] a_Vertices)
        {
            m_Vertices = a_Vertices;
        }

        public VertexPositionColorTexture[] GetVertices()
        {
            return (m_Vertices);
        }

        public void SetPriority(EGraphicPriority a_ePriority)
        {
            m_ePriority = a_ePriority;
        }

        public EGraphicPriority GetPriority()
        {
            return m_ePriority;
        }

        /// <summary>
        /// Writes every vertex; throws if SetVertices has not been called.
        /// </summary>
        public void SetColor(Color a_Color)
        {
            for (int l_nVertexCounter = 0; l_nVertexCounter < m_Vertices.Length; l_nVertexCounter++)
            {
                m_Vertices[l_nVertexCounter].Color = a_Color;
            }
        }

        /// <summary>
        /// Reports vertex 0's color, assuming all match as SetColor leaves them; an empty array
        /// yields White.
        /// </summary>
        public Color GetColor()
        {
            if (m_Vertices.Length > 0)
                return m_Vertices[0].Color;
            else
                return Color.White;
        }

        /// <summary>
        /// Only acts when currently mirrored, so calling it twice does not swap back. Mirrored
        /// state holds UMax in vertex 0 and UMin in vertex 1; with 0.75 and 0.25, UV0 becomes 0.25
        /// and UV1 0.75, giving U 0.25, 0.75, 0.25, 0.25, 0.75, 0.75.
        /// </summary>
        public void SetTextureLeftToRight()
        {
            if (m_bLeftToRight == false)
            {
                m_bLeftToRight = true;

                float l_fUV0 = m_Vertices[1].TextureCoordinate.X;
                float l_fUV1 = m_Vertices[0].TextureCoordinate.X;

                // vertex[0]
                m_Vertices[0].TextureCoordinate.X = l_fUV0;

                // vertex[1]
                m_Vertices[1].TextureCoordinate.X = l_fUV1;

                // vertex[2]
                m_Vertices[2].TextureCoordinate.X = l_fUV0;

                // vertex[3]
                m_Vertices[3].TextureCoordinate.X = l_fUV0;

                // vertex[4]
                m_Vertices[4].TextureCoordinate.X = l_fUV1;

                // vertex[5]
                m_Vertices[5].TextureCoordinate.X = l_fUV1;
            }
        }

        /// <summary>
        /// The flag guard keeps a second call from undoing the swap; the U values in vertices 0 and
        /// 1 are exchanged across all six slots.
        /// </summary>
        public void SetTextureRightToLeft()
        {
            if (m_bLeftToRight == true)
            {
                m_bLeftToRight = false;

                float l_fUV0 = m_Vertices[0].TextureCoordinate.X;
                float l_fUV1 = m_Vertices[1].TextureCoordinate.X;

                // vertex[0]
                m_Vertices[0].TextureCoordinate.X = l_fUV1;

                // vertex[1]
                m_Vertices[1].TextureCoordinate.X = l_fUV0;

                // vertex[2]
                m_Vertices[2].TextureCoordinate.X = l_fUV1;

                // vertex[3]
                m_Vertices[3].TextureCoordinate.X = l_fUV1;

                // vertex[4]
                m_Vertices[4].TextureCoordinate.X = l_fUV0;

                // vertex[5]
                m_Vertices[5].TextureCoordinate.X = l_fUV0;
            }
        }

        /// <summary>
        /// Triangles (0,1,2) and (3,4,5) form the quad: vertices 0 and 3 get (UMin, VMin), 1 and 5
        /// (UMax, VMax), 2 (UMin, VMax), 4 (UMax, VMin). When mirrored, UMin and UMax trade places
        /// so the current direction is kept.
        /// </summary>
        public void SetTextureUV(float a_fUMin, float a_fUMax, float a_fVMin, float a_fVMax)
        {
            if (m_bLeftToRight == true)
            {
                // vertex[0]
                m_Vertices[0].TextureCoordinate.X = a_fUMin;

                // vertex[1]
                m_Vertices[1].TextureCoordinate.X = a_fUMax;

                // vertex[2]
                m_Vertices[2].TextureCoordinate.X = a_fUMin;

                // vertex[3]
                m_Vertices[3].TextureCoordinate.X = a_fUMin;

                // vertex[4]
                m_Vertices[4].TextureCoordinate.X = a_fUMax;

                // vertex[5]
                m_Vertices[5].TextureCoordinate.X = a_fUMax;
            }
            else
            {
                // vertex[0]
                m_Vertices[0].TextureCoordinate.X = a_fUMax;

                // vertex[1]
                m_Vertices[1].TextureCoordinate.X = a_fUMin;

                // vertex[2]
                m_Vertices[2].TextureCoordinate.X = a_fUMax;

                // vertex[3]
                m_Vertices[3].TextureCoordinate.X = a_fUMax;

                // vertex[4]
                m_Vertices[4].TextureCoordinate.X = a_fUMin;

                // vertex[5]
                m_Vertices[5].TextureCoordinate.X = a_fUMin;
            }

            // vertex[0]
            m_Vertices[0].TextureCoordinate.Y = a_fVMin;

            // vertex[1]
            m_Vertices[1].TextureCoordinate.Y = a_fVMax;

            // vertex[2]
            m_Vertices[2].TextureCoordinate.Y = a_fVMax;

            // vertex[3]
            m_Vertices[3].TextureCoordinate.Y = a_fVMin;

            // vertex[4]
            m_Vertices[4].TextureCoordinate.Y = a_fVMin;

            // vertex[5]
            m_Vertices[5].TextureCoordinate.Y = a_fVMax;
        }


        /// <summary>
        /// Same U layout and mirroring as SetTextureUV; V coordinates are left unchanged.
        /// </summary>
        public void SetTextureU(float a_fUMin, float a_fUMax)
        {
            if (m_bLeftToRight == true)
            {
                // vertex[0]
                m_Vertices[0].TextureCoordinate.X = a_fUMin;

                // vertex[1]
                m_Vertices[1].TextureCoordinate.X = a_fUMax;

                // vertex[2]
                m_Vertices[2].TextureCoordinate.X = a_fUMin;

                // vertex[3]
                m_Vertices[3].TextureCoordinate.X = a_fUMin;

                // vertex[4]
                m_Vertices[4].TextureCoordinate.X = a_fUMax;

                // vertex[5]
                m_Vertices[5].TextureCoordinate.X = a_fUMax;
            }
            else
            {
                // vertex[0]
                m_Vertices[0].TextureCoordinate.X = a_fUMax;

                // vertex[1]
                m_Vertices[1].TextureCoordinate.X = a_fUMin;

                // vertex[2]
                m_Vertices[2].TextureCoordinate.X = a_fUMax;

                // vertex[3]
                m_Vertices[3].TextureCoordinate.X = a_fUMax;

                // vertex[4]
                m_Vertices[4].TextureCoordinate.X = a_fUMin;

                // vertex[5]
                m_Vertices[5].TextureCoordinate.X = a_fUMin;
            }
        }

        /// <summary>
        /// Returns (UMin, UMax, VMin, VMax) in SetTextureUV's argument order whatever the
        /// direction: when mirrored, vertex 1 holds UMin and vertex 2 UMax, so after
        /// SetTextureUV(0.2, 0.8, 0, 1) either state reads back X 0.2, Y 0.8.
        /// </summary>
        public Vector4 GetTextureUV()
        {
            Vector4 l_vecUV = Vector4.Zero;

            if (m_bLeftToRight == true)
            {
                l_vecUV.X = m_Vertices[0].TextureCoordinate.X;
                l_vecUV.Y = m_Vertices[1].TextureCoordinate.X;
            }
            else
            {
                l_vecUV.X = m_Vertices[1].TextureCoordinate.X;
                l_vecUV.Y = m_Vertices[2].TextureCoordinate.X;
            }

            l_vecUV.Z = m_Vertices[0].TextureCoordinate.Y;
            l_vecUV.W = m_Vertices[1].TextureCoordinate.Y;

            return l_vecUV;
        }

        /// <summary>
        /// Copies the six coordinates as stored, flip included; this object's m_bLeftToRight is not
        /// changed, so later U setters read the copied values by this object's own flag.
        /// </summary>
        public void CopyUvFromRenderable(CRenderable3D a_Renderable)
        {
            m_Vertices[0].TextureCoordinate = a_Renderable.m_Vertices[0].TextureCoordinate;
            m_Vertices[1].TextureCoordinate = a_Renderable.m_Vertices[1].TextureCoordinate;
            m_Vertices[2].TextureCoordinate = a_Renderable.m_Vertices[2].TextureCoordinate;
            m_Vertices[3].TextureCoordinate = a_Renderable.m_Vertices[3].TextureCoordinate;
            m_Vertices[4].TextureCoordinate = a_Renderable.m_Vertices[4].TextureCoordinate;
            m_Vertices[5].TextureCoordinate = a_Renderable.m_Vertices[5].TextureCoordinate;
        }
    }
}
