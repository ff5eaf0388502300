/*
 * Shows a loading screen: a full-area black panel holding one text label. The panel fades with the
 * menu's transition, and the label's color pulses over time. All four constructors chain into the
 * last one, which only stores text, size, position and color. LoadContent builds the panel and
 * label from those stored fields, and UnloadContent releases the panel. Update recomputes both
 * colors each frame and then updates the panel, so LoadContent must run before the first Update.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using SoulEngine.Core;
using SoulEngine.Game;
using SoulEngine.Tools;
using SoulEngine.Services;
#endregion

namespace MyBand
{
    class CMenuLoading : CMenu
    {
        protected CUIPanel m_Panel;
        protected CUILabel m_Label;
        protected string m_strText;
        protected Vector2 m_v2Size;
        protected Vector2 m_v2Pos;
        protected Color m_Color;
        /// <summary>
        /// With no size given, the label defaults to size (2,2), the same as the panel, at position
        /// zero, in white.
        /// </summary>
        public CMenuLoading(string a_strText)
            : this(a_strText, new Vector2(2, 2), Vector2.Zero, Color.White)
        { 
        }
        public CMenuLoading(string a_strText, Vector2 a_v2Size)
            : this(a_strText, a_v2Size, Vector2.Zero, Color.White)
        {
          
        }
        public CMenuLoading(string a_strText, Vector2 a_v2Size, Color a_Color)
            : this(a_strText, a_v2Size, Vector2.Zero, a_Color)
        {

        }
        public CMenuLoading(string a_strText, Vector2 a_v2Size, Vector2 a_v2Pos, Color a_Color)
        {
            // The screen appears at once with no fade-in, and takes half a second to fade out.
            TransitionOnTime = 0f;
            TransitionOffTime = 0.5f;         
            m_strText = a_strText;
            m_v2Size = a_v2Size;
            m_v2Pos = a_v2Pos;
            m_Color = a_Color;
        }

        public override void LoadContent()
        {
            m_Panel = new CUIPanel("Texture/Menu/Black");
            m_Panel.SetLayerDepth(0.2f);
            m_Panel.SetSize(new Vector2(2, 2));
            m_Panel.SetPosition(new Vector2(0, 0));
            m_Panel.SetColor(Color.White);

            m_Label = new CUILabel();
            m_Label.SetColor(m_Color);
            m_Label.SetSize(m_v2Size);
            m_Label.SetPosition(m_v2Pos);
            m_Label.SetText(m_strText);
            m_Panel.AddObject(m_Label);
            m_Panel.SetVisible(true);

        }
        public override void UnloadContent()
        {
            m_Panel.Unload();
        }

        public override void Update(bool a_bOtherScreenHasFocus, bool a_bCoveredByOtherScreen)
        {
            // Passing false for "covered" lets the base transition carry on even when another
            // screen covers this one.
            base.Update(a_bOtherScreenHasFocus, false);

            // TransitionAlpha is scaled as 0–255. For example, TransitionAlpha 128 with an opaque
            // m_Color gives 128/255·255 = 128, so the panel color is (128,128,128,128).
            float fPercentOfAlpha = TransitionAlpha / 255.0f;
            byte bAlpha = (byte)(fPercentOfAlpha * m_Color.A);
            m_Panel.SetColor(new Color(bAlpha, bAlpha, bAlpha, bAlpha));

            // |cos(5t)| swings between 1 and 0 every π/5 ≈ 0.63 s. At t = 0.314 s the label's RGB
            // is scaled to zero.
            float fMultPulse = (float)Math.Abs(Math.Cos(CGame.m_TimeManager.m_fTotalTime * 5f));
            var v4Color = m_Color.ToVector4() * fMultPulse;
            // Vector4 color channels are in the 0–1 range, so 255 clamps to 1 and the label stays
            // fully opaque while only its RGB pulses.
            v4Color.W = 255;
            m_Label.SetColor(new Color(v4Color));

            m_Panel.Update(CGame.m_TimeManager.m_fDeltaTime);
        }
    }
}
