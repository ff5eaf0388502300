/*
 * Shows a paged how-to screen. LoadContent registers a separate background menu, then builds a
 * root panel with a title and fixed control icons. It creates NB_PAGES empty page panels and calls
 * the overridable LoadContentSpecific to fill them, then hides every page but the first. Each
 * Update advances the root panel and only the current page's texture animation, and Left, Right or
 * Validate move between pages with wrap-around. Back removes both this menu and its background,
 * and subclasses change the page count by raising NB_PAGES in their constructor before LoadContent
 * sizes the arrays from it.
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
    internal class CMenuHowToConcert : CMenu
    {
        /// <summary>
        /// Menu Background
        /// </summary>
        CMenuBackground m_MenuBackground;

        /// <summary>
        /// Panel
        /// </summary>
        protected CUIPanel m_Panel;
        /// <summary>
        /// Title label placed near the top of the root panel; its localized text stays the same on
        /// every page.
        /// </summary>
        protected CUILabel m_LabelTitle;

        /// <summary>
        /// One full-size panel per page, each a child of m_Panel; only the entry at m_iCurrentPage
        /// is kept visible.
        /// </summary>
        protected CUIPanel[] m_aPages;
        /// <summary>
        /// Per-page texture animation, indexed like m_aPages; an entry is null when its page has no
        /// animation, and Update checks for that before advancing it.
        /// </summary>
        protected CTextureAnimation[] m_aAnimation;
        /// <summary>
        /// Page count, left non-const so a derived constructor can raise it; it must be set before
        /// LoadContent sizes both arrays from it, and must stay at least 5 because
        /// LoadContentSpecific fills indices 0 to 4 directly.
        /// </summary>
        protected int NB_PAGES = 5;
        /// <summary>
        /// Index of the visible page, kept within 0 to NB_PAGES - 1 by the wrap-around in Update.
        /// </summary>
        protected int m_iCurrentPage;

        /// <summary>
        /// Constructor
        /// </summary>
        public CMenuHowToConcert()
        {
            // Zero transition times make the menu open and close at once, with no transition
            // phase.
            TransitionOnTime = 0.0f;
            TransitionOffTime = 0.0f;

            // Matches LoadContent, which leaves page 0 as the only visible page.
            m_iCurrentPage = 0;
        }

        /// <summary>
        /// LoadContent
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            // The background is its own menu in the menu manager, so it must be removed separately
            // when this menu closes, as Update does on Back.
            m_MenuBackground = new CMenuBackground("Texture/Menu/msg_box", 0.11f, true);
            MenuManager.AddMenu(m_MenuBackground, ControllingPlayer);

            m_Panel = new CUIPanel();
            m_Panel.SetPosition(Vector2.Zero);
            // Same origin and 2 by 2 size as each page panel created below, so pages cover the
            // same area as the root.
            m_Panel.SetSize(new Vector2(2, 2));
            m_Panel.SetColor(Color.White);
            m_Panel.SetVisible(true);

            m_LabelTitle = new CUILabel();
            m_LabelTitle.SetColor(Color.Black);
            m_LabelTitle.SetSize(new Vector2(1f, 0.18f));
            m_LabelTitle.SetPosition(new Vector2(0, 0.7f));
            m_LabelTitle.SetText(CLocalization.GetLocText(ELocText.HowToPlay));
            m_LabelTitle.SetVisible(true);
            m_Panel.AddObject(m_LabelTitle);

            CUIPanel panel = new CUIPanel("Texture/Menu/button_b");
            panel.SetLayerDepth(0.08f);
            panel.SetPosition(new Vector2(0, -0.8f));
            // Icon height is the width scaled by the screen ratio; if GetScreenRatio returns 1.78,
            // a 0.1 wide icon gets a height of 0.178.
            panel.SetSize(new Vector2(0.1f, 0.1f * CGame.GetScreenRatio()));
            panel.SetColor(Color.White);
            panel.SetVisible(true);
            m_Panel.AddObject(panel);

            // Left and right arrow icons sit at x -0.5 and +0.5, matching the Left and Right page
            // actions handled in Update.
            panel = new CUIPanel("Texture/Menu/tuto/tuto_arrow");
            panel.SetLayerDepth(0.08f);
            panel.SetPosition(new Vector2(-0.5f, -0.5f));
            panel.SetSize(new Vector2(0.1f, 0.1f * CGame.GetScreenRatio()));
            panel.SetColor(Color.White);
            panel.SetVisible(true);
            m_Panel.AddObject(panel);

            panel = new CUIPanel("Texture/Menu/tuto/tuto_arrow2");
            panel.SetLayerDepth(0.08f);
            panel.SetPosition(new Vector2(+0.5f, -0.5f));
            panel.SetSize(new Vector2(0.1f, 0.1f * CGame.GetScreenRatio()));
            panel.SetColor(Color.White);
            panel.SetVisible(true);
            m_Panel.AddObject(panel);

            // Sized here rather than in the constructor, so an increase of NB_PAGES made by a
            // derived constructor is already in effect.
            m_aPages = new CUIPanel[NB_PAGES];
            m_aAnimation = new CTextureAnimation[NB_PAGES];

            // Every page exists and is attached to m_Panel before LoadContentSpecific runs, so
            // overrides can add objects to any m_aPages entry.
            for (int i = 0; i < NB_PAGES; i++)
            {
                m_aPages[i] = new CUIPanel();
                m_aPages[i].SetPosition(Vector2.Zero);
                m_aPages[i].SetSize(new Vector2(2, 2));
                m_aPages[i].SetColor(Color.White);
                m_aPages[i].SetVisible(true);
                m_Panel.AddObject(m_aPages[i]);
            }

            LoadContentSpecific();

            // Pages start visible and are hidden only after being filled, leaving page 0 as the
            // single visible page.
            for (int i = 1; i < NB_PAGES; i++)
            {
                m_aPages[i].SetVisible(false);
            }
            m_aPages[0].SetVisible(true);
        }

        /// <summary>
        /// Fills pages 0 to 4 with a title and body label; pages 1 to 4 also get a tutorial image
        /// at y -0.4, and pages 2 to 4 animate that image. The studio override calls this first and
        /// then fills its extra page.
        /// </summary>
        protected virtual void LoadContentSpecific()
        {
            CUILabel label = new CUILabel();
            label.SetColor(Color.White);
            label.SetSize(new Vector2(1f, 0.2f));
            label.SetPosition(new Vector2(0, 0.4f));
            label.SetText(CLocalization.GetLocText(ELocText.HowToTitle1));
            label.SetVisible(true);
            m_aPages[0].AddObject(label);
            label = new CUILabel();
            label.SetColor(Color.White);
            label.SetSize(new Vector2(1f, 0.35f));
            label.SetPosition(new Vector2(0, 0));
            label.SetText(CLocalization.GetLocText(ELocText.HowToPage1));
            label.SetVisible(true);
            m_aPages[0].AddObject(label);
            // Page 0 has no image, so its animation slot is null and Update skips it.
            m_aAnimation[0] = null;

            label = new CUILabel();
            label.SetColor(Color.White);
            label.SetSize(new Vector2(1f, 0.2f));
            label.SetPosition(new Vector2(0, 0.4f));
            // Pages 1 to 4 share this title; only their body text and image differ.
            label.SetText(CLocalization.GetLocText(ELocText.HowToTitle2));
            label.SetVisible(true);
            m_aPages[1].AddObject(label);
            label = new CUILabel();
            label.SetColor(Color.White);
            label.SetSize(new Vector2(1f, 0.35f));
            label.SetPosition(new Vector2(0, 0));
            label.SetText(CLocalization.GetLocText(ELocText.HowToPage2));
            label.SetVisible(true);
            m_aPages[1].AddObject(label);
            CUIPanel panel = new CUIPanel("Texture/Menu/tuto/tuto1");
            panel.SetPosition(new Vector2(0, -0.4f));
            panel.SetSize(new Vector2(0.2f, 0.2f * CGame.GetScreenRatio()));
            panel.SetColor(Color.White);
            panel.SetVisible(true);
            panel.SetLayerDepth(0.09f);
            m_aPages[1].AddObject(panel);
            // Page 1 shows a still image, so it has no animation either.
            m_aAnimation[1] = null;

            label = new CUILabel();
            label.SetColor(Color.White);
            label.SetSize(new Vector2(1f, 0.2f));
            label.SetPosition(new Vector2(0, 0.4f));
            label.SetText(CLocalization.GetLocText(ELocText.HowToTitle2));
            label.SetVisible(true);
            m_aPages[2].AddObject(label);
            label = new CUILabel();
            label.SetColor(Color.White);
            label.SetSize(new Vector2(1f, 0.35f));
            label.SetPosition(new Vector2(0, 0));
            label.SetText(CLocalization.GetLocText(ELocText.HowToPage3));
            label.SetVisible(true);
            m_aPages[2].AddObject(label);
            panel = new CUIPanel("Texture/Menu/tuto/tuto21");
            panel.SetPosition(new Vector2(0, -0.4f));
            panel.SetSize(new Vector2(0.2f, 0.2f * CGame.GetScreenRatio()));
            panel.SetColor(Color.White);
            panel.SetVisible(true);
            panel.SetLayerDepth(0.09f);
            m_aPages[2].AddObject(panel);
            // The animation is bound to the image panel's renderable and started now, but Update
            // only advances it while page 2 is current.
            m_aAnimation[2] = new CTextureAnimation();
            m_aAnimation[2].SetFirstNameIndex(1);
            m_aAnimation[2].CreateAnimation("Texture/Menu/tuto/tuto2", 2, 0.3f, 1);
            m_aAnimation[2].StartAnimation(panel.Get2DObject().GetRenderable());

            label = new CUILabel();
            label.SetColor(Color.White);
            label.SetSize(new Vector2(1f, 0.2f));
            label.SetPosition(new Vector2(0, 0.4f));
            label.SetText(CLocalization.GetLocText(ELocText.HowToTitle2));
            label.SetVisible(true);
            m_aPages[3].AddObject(label);
            label = new CUILabel();
            label.SetColor(Color.White);
            label.SetSize(new Vector2(1f, 0.35f));
            label.SetPosition(new Vector2(0, 0));
            label.SetText(CLocalization.GetLocText(ELocText.HowToPage4));
            label.SetVisible(true);
            m_aPages[3].AddObject(label);
            panel = new CUIPanel("Texture/Menu/tuto/tuto31");
            panel.SetPosition(new Vector2(0, -0.4f));
            panel.SetSize(new Vector2(0.2f, 0.2f * CGame.GetScreenRatio()));
            panel.SetColor(Color.White);
            panel.SetVisible(true);
            panel.SetLayerDepth(0.09f);
            m_aPages[3].AddObject(panel);
            m_aAnimation[3] = new CTextureAnimation();
            m_aAnimation[3].SetFirstNameIndex(1);
            m_aAnimation[3].CreateAnimation("Texture/Menu/tuto/tuto3", 2, 0.3f, 1);
            m_aAnimation[3].StartAnimation(panel.Get2DObject().GetRenderable());

            label = new CUILabel();
            label.SetColor(Color.White);
            label.SetSize(new Vector2(1f, 0.2f));
            label.SetPosition(new Vector2(0, 0.4f));
            label.SetText(CLocalization.GetLocText(ELocText.HowToTitle2));
            label.SetVisible(true);
            m_aPages[4].AddObject(label);
            label = new CUILabel();
            label.SetColor(Color.White);
            label.SetSize(new Vector2(1f, 0.35f));
            label.SetPosition(new Vector2(0, 0));
            label.SetText(CLocalization.GetLocText(ELocText.HowToPage5));
            label.SetVisible(true);
            m_aPages[4].AddObject(label);
            panel = new CUIPanel("Texture/Menu/tuto/tuto41");
            panel.SetPosition(new Vector2(0, -0.4f));
            panel.SetSize(new Vector2(0.2f, 0.2f * CGame.GetScreenRatio()));
            panel.SetColor(Color.White);
            panel.SetVisible(true);
            panel.SetLayerDepth(0.09f);
            m_aPages[4].AddObject(panel);
            m_aAnimation[4] = new CTextureAnimation();
            m_aAnimation[4].SetFirstNameIndex(1);
            m_aAnimation[4].CreateAnimation("Texture/Menu/tuto/tuto4", 2, 0.3f, 1);
            m_aAnimation[4].StartAnimation(panel.Get2DObject().GetRenderable());
        }

        /// <summary>
        /// UnloadContent
        /// </summary>
        public override void UnloadContent()
        {
            base.UnloadContent();

            // m_Panel is still null if LoadContent never ran, so this check lets the menu unload
            // without loaded content.
            if (m_Panel != null)
            {
                m_Panel.Unload();
            }
        }

        /// <summary>
        /// Update
        /// </summary>
        public override void Update(bool a_bOtherScreenHasFocus, bool a_bCoveredByOtherScreen)
        {
            // Only the current page's animation advances; animations on hidden pages stay where
            // they stopped until their page is shown again.
            m_Panel.Update(CGame.m_TimeManager.m_fDeltaTime);
            if (m_aAnimation[m_iCurrentPage] != null)
            {
                m_aAnimation[m_iCurrentPage].UpdateAnimation(CGame.m_TimeManager.m_fDeltaTime);
            }

            base.Update(a_bOtherScreenHasFocus, a_bCoveredByOtherScreen);

            // Left has priority: if Left is valid in the same frame as Right or Validate, only the
            // backward move happens.
            if (CGame.m_ControllerManager.IsActionValid(EMenuAction.Left))
            {
                int new_page = 0;
                // Moving back from the first page wraps to the last; with 5 pages, page 0 goes to
                // 4.
                if (m_iCurrentPage == 0)
                {
                    new_page = NB_PAGES - 1;
                }
                else
                {
                    new_page = m_iCurrentPage - 1;
                }
                // The old page is hidden before the index changes, so exactly one page stays
                // visible.
                m_aPages[m_iCurrentPage].SetVisible(false);
                m_iCurrentPage = new_page;
                m_aPages[m_iCurrentPage].SetVisible(true);
            }
            else if (CGame.m_ControllerManager.IsActionValid(EMenuAction.Right) || CGame.m_ControllerManager.IsActionValid(EMenuAction.Validate))
            {
                // Right and Validate both move forward; from the last page, for example page 4 of
                // 5, the index wraps to 0.
                int new_page = 0;
                if (m_iCurrentPage == NB_PAGES - 1)
                {
                    new_page = 0;
                }
                else
                {
                    new_page = m_iCurrentPage + 1;
                }
                m_aPages[m_iCurrentPage].SetVisible(false);
                m_iCurrentPage = new_page;
                m_aPages[m_iCurrentPage].SetVisible(true);
            }

            // Checked separately from page moves, so a page change and closing can happen in the
            // same frame; both this menu and the background added in LoadContent are removed.
            if (CGame.m_ControllerManager.IsActionValid(EMenuAction.Back))
            {
                MenuManager.RemoveMenu(this);
                MenuManager.RemoveMenu(m_MenuBackground);
            }
        }
    }
}
