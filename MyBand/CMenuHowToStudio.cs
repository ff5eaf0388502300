/*
 * Extends the concert how-to screen with one more page describing studio controls. The constructor
 * raises the inherited page count before LoadContent sizes the page arrays from it. The override
 * first lets the base fill the five shared pages, then places a title and three icon-and-label
 * rows on the new last page. Navigation, wrap-around and closing are inherited unchanged, and the
 * new page's animation slot stays null, so Update skips it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Core;
using SoulEngine.Game;
using SoulEngine.Graphic;

namespace MyBand
{
    /// <summary>
    /// Menu HowToPlay
    /// </summary>
    internal class CMenuHowToStudio : CMenuHowToConcert
    {
        /// <summary>
        /// The record, listen and tracks rows each pair an icon panel with a localized label at the
        /// same height on the last page.
        /// </summary>
        CUIPanel m_PanelRecord;
        CUILabel m_LabelRecord;
        CUIPanel m_PanelListen;
        CUILabel m_LabelListen;
        CUIPanel m_PanelMetronInc;
        CUILabel m_LabelMetronInc;
        CUIPanel m_PanelMetronDec;
        CUILabel m_LabelMetronDec;
        CUIPanel m_PanelTracks;
        CUILabel m_LabelTracks;

        /// <summary>
        /// Constructor
        /// </summary>
        public CMenuHowToStudio()
        {
            // Runs after the base constructor, so the base count of 5 becomes 6 before LoadContent
            // allocates the arrays; index 5 is the page filled below.
            NB_PAGES++;
        }

        protected override void LoadContentSpecific()
        {
            // The base fills pages 0 to 4 first; NB_PAGES - 1 then names the extra page, index 5.
            base.LoadContentSpecific();
            CUILabel label = new CUILabel();
            label.SetColor(Color.White);
            label.SetSize(new Vector2(1f, 0.2f));
            label.SetPosition(new Vector2(0, 0.4f));
            label.SetText(CLocalization.GetLocText(ELocText.HowToTitle3));
            label.SetVisible(true);
            m_aPages[NB_PAGES - 1].AddObject(label);


            m_PanelRecord = new CUIPanel("Texture/Menu/Button/dpad_left");
            // Icons sit at x -0.43 and labels at x 0.1, with rows stepping down by 0.2: y 0.1,
            // -0.1 and -0.3.
            m_PanelRecord.SetPosition(new Vector2(-0.43f, 0.1f));
            m_PanelRecord.SetSize(new Vector2(0.1f, 0.1f * CGame.GetScreenRatio()));
            m_PanelRecord.SetColor(Color.White);
            m_PanelRecord.SetVisible(true);
            m_PanelRecord.SetLayerDepth(0.09f);
            m_aPages[NB_PAGES - 1].AddObject(m_PanelRecord);
            m_LabelRecord = new CUILabel();
            m_LabelRecord.SetColor(Color.White);
            m_LabelRecord.SetSize(new Vector2(0.9f, 0.15f));
            m_LabelRecord.SetPosition(new Vector2(0.1f, 0.1f));
            m_LabelRecord.SetText(CLocalization.GetLocText(ELocText.HowToRecord));
            m_LabelRecord.SetVisible(true);
            // Left alignment makes each label's text start at the same edge beside its icon.
            m_LabelRecord.SetAlign(CText2D.ETextAlign.Left);
            m_aPages[NB_PAGES - 1].AddObject(m_LabelRecord);

            m_PanelListen = new CUIPanel("Texture/Menu/Button/dpad_right");
            m_PanelListen.SetPosition(new Vector2(-0.43f, -0.1f));
            m_PanelListen.SetSize(new Vector2(0.1f, 0.1f * CGame.GetScreenRatio()));
            m_PanelListen.SetColor(Color.White);
            m_PanelListen.SetVisible(true);
            m_PanelListen.SetLayerDepth(0.09f);
            m_aPages[NB_PAGES - 1].AddObject(m_PanelListen);
            m_LabelListen = new CUILabel();
            m_LabelListen.SetColor(Color.White);
            m_LabelListen.SetSize(new Vector2(0.9f, 0.15f));
            m_LabelListen.SetPosition(new Vector2(0.1f, -0.1f));
            m_LabelListen.SetText(CLocalization.GetLocText(ELocText.HowToListen));
            m_LabelListen.SetVisible(true);
            m_LabelListen.SetAlign(CText2D.ETextAlign.Left);
            m_aPages[NB_PAGES - 1].AddObject(m_LabelListen);

            // The tracks row uses the back-button texture, unlike the dpad textures of the two
            // rows above.
            m_PanelTracks = new CUIPanel("Texture/Menu/Button/button_back");
            m_PanelTracks.SetPosition(new Vector2(-0.43f, -0.3f));
            m_PanelTracks.SetSize(new Vector2(0.1f, 0.1f * CGame.GetScreenRatio()));
            m_PanelTracks.SetColor(Color.White);
            m_PanelTracks.SetVisible(true);
            m_PanelTracks.SetLayerDepth(0.09f);
            m_aPages[NB_PAGES - 1].AddObject(m_PanelTracks);
            m_LabelTracks = new CUILabel();
            m_LabelTracks.SetColor(Color.White);
            m_LabelTracks.SetSize(new Vector2(0.9f, 0.15f));
            m_LabelTracks.SetPosition(new Vector2(0.1f, -0.3f));
            m_LabelTracks.SetText(CLocalization.GetLocText(ELocText.HowToTracks));
            m_LabelTracks.SetVisible(true);
            m_LabelTracks.SetAlign(CText2D.ETextAlign.Left);
            m_aPages[NB_PAGES - 1].AddObject(m_LabelTracks);
        }
    }
}
