/*
 * Draws a filled, textured polygon from a list of 2D points through a custom effect and the
 * graphics manager's device. CreatePolygon orients the points, builds one vertex per point with
 * the current colour and bounding-box UVs, and fills a vertex buffer. It then triangulates the
 * outline by ear clipping into an index buffer. Draw needs both buffers to exist. SetColor and the
 * two-argument CreatePolygon rebuild everything, because the colour is stored inside the vertices.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SoulEngine.Graphic
{
	public class CRenderable2DPolygon : IRenderable
	{
		// Structures
		protected struct Triangle
		{
			/// <summary>
			/// Indices into the point array given to Triangulate; each Triangle is one clipped ear,
			/// with A the previous vertex, B the clipped one and C the next.
			/// </summary>
			public int A;
			public int B;
			public int C;

			public Triangle(int a, int b, int c)
			{
				A = a;
				B = b;
				C = c;
			}
		}

		// Attributes
		protected Matrix m_WorldViewProjection;
		protected Effect m_Effect;
		protected VertexDeclaration m_VertexDeclaration;
		/// <summary>
		/// These two arrays stay null until CreatePolygon runs and mirror what is in the GPU
		/// buffers; Draw checks them before using the buffers.
		/// </summary>
		protected VertexPositionColorTexture[] m_aVertices;
		protected int[] m_aIndices;
		protected VertexBuffer m_VertexBuffer;
		protected IndexBuffer m_IndexBuffer;
		protected Texture2D m_Texture;
		protected CGraphicManager m_GraphicMgr;

		/// <summary>
		/// The colour is written into every vertex by CreatePolygon, so changing it needs a rebuild
		/// rather than only setting the field.
		/// </summary>
		protected Color m_Color;
		protected bool m_bIsVisible;

		public CRenderable2DPolygon(CGraphicManager a_GraphicMgr, string a_strTextureName)
		{
			m_GraphicMgr = a_GraphicMgr;

			// The effect and texture come from the manager's content manager, and registering
			// hands this object to the manager for drawing. The polygon has no geometry until
			// CreatePolygon is called.
			m_Effect = a_GraphicMgr.GetContentManager().Load<Effect>("Effect/TextureAndColor");
			m_Texture = a_GraphicMgr.GetContentManager().Load<Texture2D>(a_strTextureName);
			// m_WorldViewProjection still holds its default value here; Draw uploads the current
			// value on every frame.
			m_Effect.Parameters["WorldViewProj"].SetValue(m_WorldViewProjection);
			m_Effect.Parameters["UserTexture"].SetValue(m_Texture);
			m_Effect.CurrentTechnique = m_Effect.Techniques["TransformTextureColor"];

			m_VertexDeclaration = VertexPositionColorTexture.VertexDeclaration;

			a_GraphicMgr.RegisterDrawable(this);

			// Transparent black until a colour is given, and that is what the vertices receive if
			// CreatePolygon is called without one.
			m_Color = new Color(0, 0, 0, 0);
			m_bIsVisible = true;
		}

		public Vector2 GetPoint(int a_iIndex)
		{
			// Only X and Y are returned, since every vertex is built with Z at 0; indices follow
			// the stored, possibly reversed, point order.
			return new Vector2(m_aVertices[a_iIndex].Position.X, m_aVertices[a_iIndex].Position.Y);
		}

		public int GetPointNb()
		{
			return m_aVertices.Length;
		}

		public void SetTexture(Texture2D a_Texture)
		{
			m_Texture = a_Texture;
		}

		public Texture2D GetTexture()
		{
			return m_Texture;
		}

		public void SetTextureUV(float a_fUMin, float a_fUMax, float a_fVMin, float a_fVMax)
		{
		}

		public void SetBlendTextureUV(float a_fUMin, float a_fUMax, float a_fVMin, float a_fVMax)
		{
		}

		public void SetBlendTexture(Texture2D a_Texture)
		{
		}

		public void SetBlendRatio(float a_fRatio)
		{
		}
		
		public bool IsVisible()
		{
			return m_bIsVisible;
		}
		
		public void SetVisibility(bool a_bIsVisible)
		{
			m_bIsVisible = a_bIsVisible;
		}
		
		public EGraphicPriority GetPriority()
		{
			// The priority is fixed, and SetPriority ignores its argument.
			return EGraphicPriority.Normal;
		}
		
		public void SetPriority(EGraphicPriority a_ePriority)
		{
			// Nothing to do
		}

		public void SetMatrixCam(Matrix a_WorldViewProjection)
		{
			// Only stored; Draw pushes it into the effect.
			m_WorldViewProjection = a_WorldViewProjection;
		}

		public void SetColor(Color a_Color)
		{
			// The polygon is rebuilt from its current vertex positions so the new colour reaches
			// the vertex buffer. This needs an earlier CreatePolygon, because m_aVertices is
			// otherwise null. The stored points are already oriented, so the winding test leaves
			// their order unchanged.
			m_Color = a_Color;

			Vector3 position;

			List<Vector2> listPoints = new List<Vector2>();

			for (int i = 0; i < m_aVertices.Length; i++)
			{
				position = m_aVertices[i].Position;

				listPoints.Add(new Vector2(position.X, position.Y));
			}

			CreatePolygon(listPoints);
		}

		public Color GetColor()
		{
			return m_Color;
		}

		public void Load()
		{
		}

		public void Unload()
		{
			m_GraphicMgr.UnregisterDrawable(this);
		}

		public void Draw()
		{
			// No indices means triangulation failed or never ran, so the stale index buffer from
			// an earlier build is never drawn.
			if(!m_bIsVisible || m_aVertices == null || m_aVertices.Length < 3 || m_aIndices == null)
			{
				return;
			}

			// Both parameters are set again here because SetMatrixCam and SetTexture only store
			// fields.
			m_Effect.Parameters["WorldViewProj"].SetValue(m_WorldViewProjection);
			m_Effect.Parameters["UserTexture"].SetValue(m_Texture);

			GraphicsDevice device = m_GraphicMgr.GetGraphicsDeviceManager().GraphicsDevice;

			// CullClockwise drops triangles that appear clockwise after projection. The reversal
			// in CreatePolygon and the C,B,A order in Triangulate therefore decide which triangles
			// show. NonPremultiplied blends source colour by its alpha.
			device.RasterizerState = RasterizerState.CullClockwise;
			device.BlendState = BlendState.NonPremultiplied;
			device.Indices = m_IndexBuffer;
			device.SetVertexBuffer(m_VertexBuffer);

			foreach(EffectPass pass in m_Effect.CurrentTechnique.Passes)
			{
				pass.Apply();

				// The primitive count is the index count divided by 3; for example, a square's 6
				// indices give 2 triangles.
				device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, m_aVertices.Length, 0, m_aIndices.Length / 3);
			}
		}

		public void CreatePolygon(List<Vector2> a_lPoints, Color a_Color)
		{
			m_Color = a_Color;

			CreatePolygon(a_lPoints);
		}

		public void CreatePolygon(List<Vector2> a_lPoints)
		{
			int pointNb = a_lPoints.Count;

			if(pointNb < 3)
			{
				return;
			}

			// Determine if the polygon is described in Clockwise or CounterClockwise order
			int i;
			// Sums signed turning angles at each vertex. A turn with a negative cross product adds
			// its angle and a positive one subtracts it. The square (0,0),(1,0),(1,1),(0,1) turns
			// positively four times by pi/2, giving -2pi, so it is reversed.
			double angleSum = 0.0;

			for(i = 0; i < pointNb; i++)
			{
				Vector2 segment1 = a_lPoints[(i + 1) % pointNb] - a_lPoints[i];
				Vector2 segment2 = a_lPoints[(i + 2) % pointNb] - a_lPoints[(i + 1) % pointNb];

				segment1.Normalize();
				segment2.Normalize();

				float dot = Vector2.Dot(segment1, segment2);

				if(Vector3.Cross(new Vector3(segment1, 0.0f), new Vector3(segment2, 0.0f)).Z < 0)
				{
					angleSum += Math.Acos(dot);
				}
				else
				{
					angleSum -= Math.Acos(dot);
				}
			}

			if(angleSum < 0.0)
			{
				// List.Reverse works in place, so the caller's list is reordered as well.
				a_lPoints.Reverse();
			}

			// Create Vertices and Indices
			m_aVertices = new VertexPositionColorTexture[pointNb];

			Vector2 point;

			// The bounding box maps the texture across the polygon: U spans minX to maxX and V
			// spans minY to maxY.
			float minX = float.PositiveInfinity;
			float minY = float.PositiveInfinity;
			float maxX = float.NegativeInfinity;
			float maxY = float.NegativeInfinity;

			for(i = 0; i < pointNb; i++)
			{
				point = a_lPoints[i];

				if(point.X < minX)
				{
					minX = point.X;
				}

				if(point.Y < minY)
				{
					minY = point.Y;
				}

				if(point.X > maxX)
				{
					maxX = point.X;
				}

				if(point.Y > maxY)
				{
					maxY = point.Y;
				}
			}

			Vector2[] aPoints = new Vector2[pointNb];

			for(i = 0; i < pointNb; i++)
			{
				point = a_lPoints[i];

				aPoints[i] = point;

				// With points spanning x 0..2 and y 0..1, the point (2,1) gets UV (1,1) and (1,0)
				// gets (0.5,0).
				m_aVertices[i] = new VertexPositionColorTexture(new Vector3(point, 0.0f), m_Color, new Vector2((point.X - minX) / (maxX - minX), (point.Y - minY) / (maxY - minY)));
			}

			GraphicsDevice device = m_GraphicMgr.GetGraphicsDeviceManager().GraphicsDevice;

			if(m_VertexBuffer != null)
			{
				// The previous buffer is disposed before a new one replaces it, because SetColor
				// rebuilds on every call.
				m_VertexBuffer.Dispose();
			}
			m_VertexBuffer = new VertexBuffer(device, m_VertexDeclaration, m_aVertices.Length, BufferUsage.None);
			m_VertexBuffer.SetData<VertexPositionColorTexture>(m_aVertices);

			// When no triangulation is found there are no indices, and Draw draws nothing.
			m_aIndices = Triangulate(aPoints);

			if(m_aIndices == null)
			{
				return;
			}

			if(m_IndexBuffer != null)
			{
				m_IndexBuffer.Dispose();
			}
			m_IndexBuffer = new IndexBuffer(device, IndexElementSize.ThirtyTwoBits, m_aIndices.Length, BufferUsage.None);
			m_IndexBuffer.SetData<int>(m_aIndices);
		}

		protected int[] Triangulate(Vector2[] a_aVertices)
		{
			// Ear clipping over the list of remaining point indices. Each ear found adds a
			// triangle and removes its middle point, and the scan then restarts from the first
			// point. A polygon of n points ends with n-2 triangles, or null if no full clip
			// succeeds.
			List<Triangle> listTriangles = new List<Triangle>();

			List<int> listPoints = new List<int>();

			int i;

			for(i = 0; i < a_aVertices.Length; i++)
			{
				listPoints.Add(i);
			}

			bool oneEarTest = false;
			int loopCount = 0;
			int startIndex = 0;

			do
			{
				for(i = startIndex; i < listPoints.Count; i++)
				{
					int a, b, c;

					GetPoints(listPoints, i, out a, out b, out c);

					Vector2 pointA = a_aVertices[a];
					Vector2 pointC = a_aVertices[c];
					// The midpoint of the diagonal from the previous to the next point must lie
					// inside the original outline; otherwise the ear would cover area outside the
					// polygon.
					Vector2 pointOnEdge = ((pointC - pointA) * 0.5f) + pointA;

					// Determine if we can slice this ear
					bool earTest = IsPointInPolygon(a_aVertices, pointOnEdge);

					// Check if any point lies about the line of the ear we are considering to slice
					if (earTest)
					{
						Vector2 pointD;

						// The diagonal is tested against every edge of the remaining outline.
						// Intersect ignores contact at segment ends, so edges sharing an endpoint
						// with the diagonal do not reject the ear.
						for (int j = 0; j < listPoints.Count; j++)
						{
							int p1 = listPoints[j];
							int p2 = listPoints[(j + 1) % listPoints.Count];

							pointD = a_aVertices[p1];
							Vector2 pointE = a_aVertices[p2];

							if (Intersect(pointA, pointC, pointD, pointE))
							{
								earTest = false;
								break;
							}
						}
					}

					if (earTest)
					{
						oneEarTest = true;
						// The next pass scans from the first remaining point again.
						startIndex = 0;

						// Found ear!
						listTriangles.Add(new Triangle(a, b, c));
						listPoints.RemoveAt(i);

						break;
					}
				} // for(i = startIndex; i < listPoints.Count; i++)

				// A pass with no ear discards all progress and starts over with the first scan
				// beginning one point later, giving each starting offset a turn.
				if(!oneEarTest)
				{
					loopCount++;
					startIndex = loopCount;

					listPoints.Clear();

					for(i = 0; i < a_aVertices.Length; i++)
					{
						listPoints.Add(i);
					}

					listTriangles.Clear();

					// After more restarts than there are points, every starting offset has been
					// tried.
					if(loopCount > listPoints.Count)
					{
						// No ears found
						return null;
					}
				}

				oneEarTest = false;
			} while(listPoints.Count >= 3);

			int[] ret = new int[listTriangles.Count * 3];

			for(i = 0; i < listTriangles.Count; i++)
			{
				// Each ear is stored as A,B,C in oriented order but emitted as C,B,A. Changing
				// this or the reversal in CreatePolygon flips which faces CullClockwise removes in
				// Draw.
				ret[i * 3] = listTriangles[i].C;
				ret[i * 3 + 1] = listTriangles[i].B;
				ret[i * 3 + 2] = listTriangles[i].A;
			}

			return ret;
		}

		private void GetPoints(List<int> points, int i, out int pim1, out int pi, out int pip1)
		{
			// Neighbours wrap around the list; with 5 entries, i=0 gives neighbours at 4 and 1,
			// and i=4 gives neighbours at 3 and 0.
			int index_im1 = i - 1;

			if(index_im1 < 0)
			{
				index_im1 = points.Count - 1;
			}

			int index_ip1 = (i + 1) % points.Count;

			pim1 = points[index_im1];
			pi = points[i];
			pip1 = points[index_ip1];
		}

		private bool IsPointInShape(Vector2 point, params Vector2[] verts)
		{
			// Even-odd test with a ray toward negative X: each edge crossing the point's height
			// left of the point toggles the result.
			bool oddNodes = false;
			int prev = verts.Length - 1;

			float x = point.X;
			float y = point.Y;

			for (int cur = 0; cur < verts.Length; cur++)
			{
				Vector2 vPrev = verts[prev];
				Vector2 vCur = verts[cur];

				if (vCur.Y < y && vPrev.Y >= y || vPrev.Y < y && vCur.Y >= y)
				{
					if(vCur.X + (y - vCur.Y) / (vPrev.Y - vCur.Y) * (vPrev.X - vCur.X) < x)
					{
						oddNodes = !oddNodes;
					}
				}

				prev = cur;
			}

			return oddNodes;
		}

		/// <summary>
		/// True when a ray from the point crosses the outline an odd number of times.
		/// </summary>
		protected bool IsPointInPolygon(Vector2[] a_av2Polygon, Vector2 a_v2Point)
		{
			bool bRet = false;

			Vector2 v1 = Vector2.Zero;
			Vector2 v2 = Vector2.Zero;

			int polyPts = a_av2Polygon.Length;

			if(polyPts > 2)
			{
				// j trails i by one, starting at the last point, so the closing edge from the last
				// point to the first is included.
				for(int i = 0, j = polyPts - 1; i < polyPts; j = i++)
				{
					v1 = a_av2Polygon[i];
					v2 = a_av2Polygon[j];

					// The half-open comparison counts a vertex lying exactly at the point's height
					// once and skips horizontal edges, so the division below never has a zero
					// divisor.
					if((v1.Y > a_v2Point.Y) != (v2.Y > a_v2Point.Y))
					{
						if(a_v2Point.X < (v2.X - v1.X) * (a_v2Point.Y - v1.Y) / (v2.Y - v1.Y) + v1.X)
						{
							bRet = !bRet;
						}
					}
				}
			}

			return bRet;
		}

		protected bool Intersect(Vector2 a_v2P1, Vector2 a_v2P2, Vector2 a_v2P3, Vector2 a_v2P4)
		{
			// Get equation towards t and u ([P1] + [t] * ([P2] - [P1])) = ([P3] + [u] * ([P4] - [P3]))
			float denominator = (a_v2P4.Y - a_v2P3.Y) * (a_v2P2.X - a_v2P1.X) - (a_v2P4.X - a_v2P3.X) * (a_v2P2.Y - a_v2P1.Y);
			// t is the position along P1-P2 and u the position along P3-P4 where the two lines
			// meet, both relative to the shared denominator.
			float numerator_t = (a_v2P4.X - a_v2P3.X) * (a_v2P1.Y - a_v2P3.Y) - (a_v2P4.Y - a_v2P3.Y) * (a_v2P1.X - a_v2P3.X);
			float numerator_u = (a_v2P2.X - a_v2P1.X) * (a_v2P1.Y - a_v2P3.Y) - (a_v2P2.Y - a_v2P1.Y) * (a_v2P1.X - a_v2P3.X);

			// Check if the lines' slope is zero
			if(denominator == 0)
			{
				// A zero denominator means the segments are parallel or collinear, and those are
				// reported as not crossing.
				return false;
			}

			float t = numerator_t / denominator;
			float u = numerator_u / denominator;

			// The strict bounds exclude meetings at segment ends, so segments that only touch at
			// an endpoint do not count.
			if (t > 0 && t < 1 && u > 0 && u < 1)
			{
				Vector2 v2Intersection = Vector2.Zero;

				v2Intersection.X = a_v2P1.X + t * (a_v2P2.X - a_v2P1.X);
				v2Intersection.Y = a_v2P1.Y + t * (a_v2P2.Y - a_v2P1.Y);

				Vector2 v2 = v2Intersection - a_v2P1;

				if (v2.LengthSquared() <= (a_v2P2 - a_v2P1).LengthSquared())
				{
					return true;
				}
			}

			return false;
		}

		public void StartBlend(Texture2D a_Texture)
		{
		}
	} // End of class
}
