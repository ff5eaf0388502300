/*
 * Shared instance that holds every registered CText2D and draws the visible ones with one
 * SpriteBatch and a table of fonts. LoadFonts must run before Render, because Render indexes the
 * font array and draws through the stored batch. Render converts each text's position and size
 * from [-1, 1] screen units to pixels and scales the measured string to the requested height, and
 * to the width too unless the ratio is kept. It writes the drawn size back to the text in screen
 * units and offsets the draw point by alignment. Render only calls DrawString, so the caller must
 * wrap it in SpriteBatch Begin and End.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using SoulEngine.Graphic;
using SoulEngine.Core;

namespace SoulEngine.Game
{
    public class CText2DManager
    {
        //
        //Instance Declaration
        //
        private static readonly CText2DManager m_Instance = new CText2DManager();

        //
        //Members Declaration
        //
        public List<CText2D> m_vText2D = new List<CText2D>();
        /// <summary>
        /// Indexed by each text's font index; it stays null until LoadFonts runs.
        /// </summary>
        public SpriteFont[] m_aSpriteFont = null;
        public SpriteBatch m_spBatch = null;

        //
        //Methods Implementation
        //
        public static CText2DManager GetInstance() { return m_Instance; }  

        public void LoadFonts(SpriteBatch a_spBatch, ContentManager a_Content, 
                              int a_ifontNumber, String[] a_astrFontNames)
        {
            // The array length comes from a_ifontNumber, so the name array needs at least that
            // many entries; any earlier font array is replaced.
            m_aSpriteFont = new SpriteFont[a_ifontNumber];

            for(int i = 0; i < a_ifontNumber; i++)
            {
                m_aSpriteFont[i] = a_Content.Load<SpriteFont>(a_astrFontNames[i]);
            }

            m_spBatch = a_spBatch;
        }

        public void Render()
        {
            // The viewport size is read once per call and used for every text.
            int iWindowWidth = CGraphicManager.GetInstance().GetGraphicsDeviceManager().GraphicsDevice.Viewport.Width;
            int iWindowHeight = CGraphicManager.GetInstance().GetGraphicsDeviceManager().GraphicsDevice.Viewport.Height;

            // Register and Unregister lock the same list, so other threads cannot change it during
            // this loop.
            lock(m_vText2D)
            {
                foreach(CText2D Text2D in m_vText2D)
                {
                    if(Text2D.IsVisible())
                    {
                        //Converting size and position in pixel
                        Vector2 v2Size = Text2D.GetSize() * CGraphicManager.PLATFORM_SAFE_ZONE_RATIO;
                        // Positions and sizes are in [-1, 1] space, shrunk to the safe zone; e.g. x 0
                        // on an 800 wide viewport maps to pixel 400, and Y is flipped so +1 is the top.
                        Vector2 v2Pos = Text2D.GetPosition() * CGraphicManager.PLATFORM_SAFE_ZONE_RATIO;
                        Vector2 v2Origin = new Vector2(0.0f, 0.0f);
                        v2Pos.X = (v2Pos.X + 1.0f) * 0.5f * iWindowWidth;
                        v2Pos.Y = iWindowHeight - (v2Pos.Y + 1.0f) * 0.5f * iWindowHeight;
                        // Size is a span, not a coordinate, so it gets no +1 shift; e.g. a scaled
                        // width of 0.5 on an 800 wide viewport becomes 200 pixels.
                        v2Size.X = v2Size.X * 0.5f * iWindowWidth;
                        v2Size.Y = v2Size.Y * 0.5f * iWindowHeight;

                        // Measured in font pixels at scale 1; the text's font index must be inside
                        // the loaded array.
                        Vector2 v2TextSize = m_aSpriteFont[Text2D.GetFontIndex()].MeasureString(Text2D.GetText());
                        Vector2 v2Scale = Vector2.Zero;
                        // A zero measurement falls back to scale one instead of dividing by zero.
                        if(v2TextSize != Vector2.Zero)
                        {
                            //Compute new scale to draw text within bounded box of desired size
                            v2Scale.Y = v2Size.Y / v2TextSize.Y;
                            // With the ratio kept, the height scale is used on both axes, so the
                            // width follows the text and can exceed the box; e.g. a box 40 high
                            // for text 20 high gives scale 2 on both.
                            if(Text2D.GetKeepRatio())
                            {
                                v2Scale.X = v2Scale.Y;
                            }
                            else
                            {
                                v2Scale.X = v2Size.X / v2TextSize.X;
                            }
                        }
                        else
                        {
                            v2Scale = Vector2.One;
                        }
                    
                        //Text real size
                        Vector2 v2RealTextSize = v2TextSize * v2Scale;
                        // Converted back to screen units, where two units span the viewport; e.g.
                        // 200 pixels on an 800 wide viewport becomes 0.5.
                        v2RealTextSize.X /= (0.5f*iWindowWidth);
                        v2RealTextSize.Y /= (0.5f*iWindowHeight);
                        Text2D.SetRealTextSize(v2RealTextSize);

                        //Draw text aligned
                        if(Text2D.GetAlign() == CText2D.ETextAlign.Left)
                        {
                            // Left moves the draw point from the box centre to its left edge;
                            // every alignment also moves it up half the box height, to the top
                            // edge.
                            v2Pos.X -= 0.5f * v2Size.X;
                            v2Pos.Y -= 0.5f * v2Size.Y;   
                        }
                        else if(Text2D.GetAlign() == CText2D.ETextAlign.Center)
                        {
                            // Centre puts half the drawn text width left of the box centre.
                            v2Pos.X -= 0.5f * v2TextSize.X * v2Scale.X;
                            v2Pos.Y -= 0.5f * v2Size.Y; 
                        }
                        else
                        {
                            // Right starts the text so that it ends at the box's right edge.
                            v2Pos.X += (0.5f * v2Size.X - v2TextSize.X * v2Scale.X);
                            v2Pos.Y -= 0.5f * v2Size.Y;                              
                        }

                        // With a zero origin, the text rotates about its top-left corner at v2Pos.
                        m_spBatch.DrawString(m_aSpriteFont[Text2D.GetFontIndex()],
                                             Text2D.GetText(),
                                             v2Pos,
                                             Text2D.GetColor(),
                                             Text2D.GetAngle(), v2Origin,
                                             v2Scale,
                                             SpriteEffects.None,
                                             Text2D.GetDepth());
                    }
                }
            }
        }

        public void RegisterText2D(CText2D a_Text2D)
        {
            lock(m_vText2D)
            {
                // There is no duplicate check, so a text added twice is drawn twice.
                m_vText2D.Add(a_Text2D);
            }
        }

        public void UnregisterText2D(CText2D a_Text2D)
        {
            lock(m_vText2D)
            {
                // Removes only the first occurrence and does nothing if the text is absent.
                m_vText2D.Remove(a_Text2D);
            }
        }
    }
}
