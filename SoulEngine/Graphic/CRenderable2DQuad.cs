/*
 * Draws a textured rectangle through the manager's shared SpriteBatch. Position and size are given
 * in screen units from -1 to 1 with Y pointing up. Draw scales them by the platform safe-zone
 * ratio, converts them to viewport pixels, and turns the UV bounds into a source rectangle in
 * texture pixels. The setters only store state, and LoadTexture or SetTexture must supply a
 * texture before anything is drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace SoulEngine.Graphic
{
	public class CRenderable2DQuad : IRenderable, ITexturedObject
	{
		/// <summary>
		/// LoadTexture sets both textures, while SetTexture replaces only the current one, which is
		/// the one Draw uses.
		/// </summary>
		protected Texture2D m_BaseTexture;
		protected Texture2D m_CurrentTexture;
		protected Vector2 m_v2Position;
		protected Vector2 m_v2Size;
		protected Color m_Color;
		/// <summary>
		/// Fractions of the texture; Draw multiplies them by its pixel width and height.
		/// </summary>
		protected Vector2 m_v2TextureUVMin;
		protected Vector2 m_v2TextureUVMax;
		protected float m_fAngle;
		/// <summary>
		/// Passed to SpriteBatch as the rotation pivot in texture pixels; any non-zero value also
		/// changes the destination size in Draw.
		/// </summary>
		protected Vector2 m_v2Origin;
		protected float m_fLayerDepth;
		protected bool m_bLeftToRight;
		/// <summary>
		/// Setting this forces safe-zone scaling even on a 2 by 2 quad.
		/// </summary>
		public bool m_bSafeRendered;
		protected bool m_bIsVisible = true;
		/// <summary>
		/// When true, the position marks the rectangle's centre; otherwise it marks the top-left
		/// corner.
		/// </summary>
		protected bool m_bCentered = true;
		protected EGraphicPriority m_ePriority = EGraphicPriority.Normal;

		public CRenderable2DQuad()
		{
			m_bLeftToRight = true;
			m_v2Position = Vector2.Zero;
			m_v2Size = Vector2.Zero;
			m_Color = Color.White;
			m_v2TextureUVMin = Vector2.Zero;
			m_v2TextureUVMax = Vector2.One;
			m_v2Origin = new Vector2(0.0f, 0.0f);
			m_fAngle = 0.0f;
			m_fLayerDepth = 0.5f;

			m_bSafeRendered = false;
		}

		public void Load()
		{
			// Clears both textures, so Draw skips this quad until LoadTexture or SetTexture
			// supplies one.
			m_BaseTexture = null;
			m_CurrentTexture = null;
		}

		public void LoadTexture(string a_TextureName)
		{
			m_BaseTexture = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>(a_TextureName);

			m_CurrentTexture = m_BaseTexture;
		}

		public void SetTexture(Texture2D a_Texture)
		{
			m_CurrentTexture = a_Texture;
		}

		public void StartBlend(Texture2D a_Texture)
		{
		}

		public void SetBlendTexture(Texture2D a_Texture)
		{
		}

		public void SetBlendRatio(float a_fRatio)
		{
		}

		public Texture2D GetTexture()
		{
			return m_CurrentTexture;
		}

		public void SetCentered(bool a_bCentered)
		{
			m_bCentered = a_bCentered;
		}

		public void Unload()
		{
			// First unregister drawable
			CGraphicManager.GetInstance().UnregisterDrawable(this);
		}

		public void Draw()
		{
			if(!IsVisible())
			{
				return;
			}

			if(m_CurrentTexture == null)
			{
				return;
			}

			// Local copies keep the stored position and size unscaled across frames.
			Vector2 v2Size = m_v2Size;
			Vector2 v2Pos = m_v2Position;

			// Every quad except an unflagged full-screen one of size 2 by 2 is shrunk to the safe
			// zone ratio, keeping it inside the safe area.
			if(v2Size.X != 2 || v2Size.Y != 2 || m_bSafeRendered)
			{
				v2Size *= CGraphicManager.PLATFORM_SAFE_ZONE_RATIO;
				v2Pos *= CGraphicManager.PLATFORM_SAFE_ZONE_RATIO;
			}

			CGraphicManager graphicMgr = CGraphicManager.GetInstance();

			int renderingWindowWidth = graphicMgr.GetGraphicsDeviceManager().GraphicsDevice.Viewport.Width;
			int renderingWindowHeight = graphicMgr.GetGraphicsDeviceManager().GraphicsDevice.Viewport.Height;

			// Size in pixels
			int iRectWidth = (int)(v2Size.X * 0.5f * renderingWindowWidth);
			int iRectHeight = (int)(v2Size.Y * 0.5f * renderingWindowHeight);

			// Position in pixels
			int iRectX;
			int iRectY;

			if(m_bCentered)
			{
				// X maps -1..1 to 0..width, and Y is flipped so +1 is the top. A centred 800 by
				// 600 rectangle at (0,0) lands at 400-400 by 300-300, which is 0,0.
				iRectX = (int)((1 + v2Pos.X) * 0.5f * renderingWindowWidth - 0.5f * iRectWidth);
				iRectY = (int)((1 - v2Pos.Y) * 0.5f * renderingWindowHeight - 0.5f * iRectHeight);
			}
			else
			{
				iRectX = (int)((1 + v2Pos.X) * 0.5f * renderingWindowWidth);
				iRectY = (int)((1 - v2Pos.Y) * 0.5f * renderingWindowHeight);
			}
			
			if(m_v2Origin != Vector2.Zero)
			{
				iRectWidth = 1200;
				iRectHeight = 1200;
			}

			Rectangle rectDest = new Rectangle(iRectX, iRectY, iRectWidth, iRectHeight);

			int iTextWidth = m_CurrentTexture.Width;
			int iTextHeight = m_CurrentTexture.Height;

			// UV min 0.25 and max 0.75 on a 256-pixel-wide texture give source X 64 and width 128.
			Rectangle rectSrc = new Rectangle((int)(iTextWidth * m_v2TextureUVMin.X), (int)(iTextHeight * m_v2TextureUVMin.Y), (int)(iTextWidth * (m_v2TextureUVMax.X - m_v2TextureUVMin.X)), (int)(iTextHeight * (m_v2TextureUVMax.Y - m_v2TextureUVMin.Y)));

			// Rotation is in radians around m_v2Origin, and the layer depth is passed through to
			// SpriteBatch.
			graphicMgr.GetSpriteBatch().Draw(m_CurrentTexture, rectDest, rectSrc, m_Color, m_fAngle, m_v2Origin, SpriteEffects.None, m_fLayerDepth);
		}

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

		public void SetPosition(Vector2 a_v2Pos)
		{
			m_v2Position = a_v2Pos;
		}

		public Vector2 GetPosition()
		{
			return m_v2Position;
		}

		public void SetSize(Vector2 a_v2Size)
		{
			m_v2Size = a_v2Size;
		}

		public void SetUV(Vector2 a_v2TopLeft, Vector2 a_v2BottomRight)
		{
			m_v2TextureUVMin = a_v2TopLeft;
			m_v2TextureUVMax = a_v2BottomRight;
		}

		public void SetUVTopLeft(Vector2 a_v2TopLeft)
		{
			m_v2TextureUVMin = a_v2TopLeft;
		}

		public void SetUVBottomRight(Vector2 a_v2BottomRight)
		{
			m_v2TextureUVMax = a_v2BottomRight;
		}

		public void SetColor(Color a_cColor)
		{
			m_Color = a_cColor;
		}

		public void SetTextureUV(float a_fUMin, float a_fUMax, float a_fVMin, float a_fVMax)
		{
			// In right-to-left mode the U bounds are stored swapped, keeping the mirrored order
			// that SetTextureRightToLeft sets up.
			if(m_bLeftToRight)
			{
				m_v2TextureUVMin.X = a_fUMin;
				m_v2TextureUVMax.X = a_fUMax;
			}
			else
			{
				m_v2TextureUVMin.X = a_fUMax;
				m_v2TextureUVMax.X = a_fUMin;
			}

			m_v2TextureUVMin.Y = a_fVMin;
			m_v2TextureUVMax.Y = a_fVMax;
		}

		public void SetTextureLeftToRight()
		{
			if(!m_bLeftToRight)
			{
				m_bLeftToRight = true;

				// Swapping the U bounds switches between the two modes; in Draw the swapped order
				// gives a negative source width.
				float tmp = m_v2TextureUVMax.X;

				m_v2TextureUVMax.X = m_v2TextureUVMin.X;
				m_v2TextureUVMin.X = tmp;
			}
		}

		public void SetTextureRightToLeft()
		{
			if(m_bLeftToRight)
			{
				m_bLeftToRight = false;
				
				float tmp = m_v2TextureUVMax.X;

				m_v2TextureUVMax.X = m_v2TextureUVMin.X;
				m_v2TextureUVMin.X = tmp;
			}
		}

		public void SetBlendTextureUV(float a_fUMin, float a_fUMax, float a_fVMin, float a_fVMax)
		{
		}

		public void SetOrigin(Vector2 a_v2Origin)
		{
			m_v2Origin = a_v2Origin;
		}

		public void SetAngle(float a_fAngle)
		{
			m_fAngle = a_fAngle;
		}

		public float GetAngle()
		{
			return m_fAngle;
		}

		public void SetLayerDepth(float a_fLayerDepth)
		{
			m_fLayerDepth = a_fLayerDepth;
		}
	} // end of class
}
