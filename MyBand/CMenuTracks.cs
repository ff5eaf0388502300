/*
 * Lists stored recorders in a window of five menu entries that scrolls over
 * CGame.m_RecordManager's stored list. The constructor creates the five entries stacked downward.
 * OnReachUp and OnReachDown shift m_iOffsetRecorder by one within the list bounds. Every Update
 * walks the list again from its start to that offset and gives each entry one recorder and a
 * 1-based display index. Draw draws every entry and highlights the selected one only while the
 * screen is active.
 */
using System.Collections.Generic;

namespace MyBand
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    class CMenuTracks : CMenuScreen
    {
        /// <summary>
        /// Number of entries visible at once. The scroll offset chooses which recorders fill them.
        /// </summary>
        private const int NB_TRACKS_DISPLAYED = 5;

        protected float m_fDepth = 0.5f;
        private List<CRecorder>.Enumerator m_RecorderEnumerator; //enumerator on the Songs to record list 
        /// <summary>
        /// List&lt;T&gt;.Enumerator is a struct, so this is a copy. Advancing it leaves
        /// m_RecorderEnumerator where it was.
        /// </summary>
        private List<CRecorder>.Enumerator m_RecorderEnumeratorCurrent;
        /// <summary>
        /// Index of the recorder shown in the top row. OnReachUp and OnReachDown keep it between 0
        /// and Count-1.
        /// </summary>
        private int m_iOffsetRecorder;
        private CMenuEntryTracks[] m_aMenuEntryTrack = new CMenuEntryTracks[NB_TRACKS_DISPLAYED];

        /// <summary>
        /// Constructor.
        /// </summary>
        public CMenuTracks() : base(CLocalization.GetLocText(ELocText.MenuTracks),"Texture/Menu/fond_tracks")
        {
            m_RecorderEnumerator = CGame.m_RecordManager.GetListRecorderStored().GetEnumerator();
            m_RecorderEnumeratorCurrent = m_RecorderEnumerator;

            Vector2 v2Size = new Vector2(0.8f, 0.2f);
            Vector2 v2RecorderSize = new Vector2(0.8f, 0.15f);
            Vector2 v2StartPosition = new Vector2(0.0f, 0.5f);
            // Each entry sits 0.2 below the previous one, at y = 0.5, 0.3, 0.1, -0.1 and -0.3.
            Vector2 v2Offset = new Vector2(0.0f, -0.2f);

            for (int i = 0; i < NB_TRACKS_DISPLAYED; i++)
            {
                m_aMenuEntryTrack[i] = new CMenuEntryTracks("",v2RecorderSize,m_Panel, "Texture/Menu/tracks_ove", Color.Black,"Texture/Menu/tracks", Color.White, v2StartPosition, v2Size);
                v2StartPosition += v2Offset;
                MenuEntries.Add(m_aMenuEntryTrack[i]);
            }

            m_Title.SetPosition(new Vector2(0.0f, 0.85f));

            m_bLoopEntry = false;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            m_Panel.SetLayerDepth(m_fDepth);
        }


        /// <summary>
        /// respond when exit selected
        /// </summary>
        /// <param name="a_Sender"></param>
        /// <param name="a_Evt"></param>
        void menuEntryExitSelected(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {
            string strText = CLocalization.GetLocText(ELocText.MenuPauseConfirm, CGame.m_eLanguage);

            CMenuMessageBox oMessageBox = new CMenuMessageBox(strText);

            oMessageBox.Accepted += messageBoxConfirmExitAccepted;


            MenuManager.AddMenu(oMessageBox, ControllingPlayer);
        }

        /// <summary>
        /// respond when exit confirm
        /// </summary>
        /// <param name="a_Sender"></param>
        /// <param name="a_Evt"></param>
        void messageBoxConfirmExitAccepted(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {          
            CGame.m_ControllerManager.UnloadAllInstrument();
            CGame.ResumeGame();
            MenuManager.RemoveAllMenus();
            //main
            MenuManager.AddMenu(new CMenuBackground("Texture/Menu/Fond", new Vector2(2.0f, 2.0f), new Vector2(0, 0), Color.White), ControllingPlayer);
            MenuManager.AddMenu(new CMenuMain(), ControllingPlayer);

        }

        protected override void OnCancel(PlayerIndex a_ePlayerIndex)
        {
            CGame.ResumeGame();
            MenuManager.RemoveMenu(this);
            base.OnCancel(a_ePlayerIndex);
        }

        /// <summary>
        /// When change selection
        /// </summary>
        /// <param name="oldMenuEntry"></param>
        /// <param name="newMenuEntry"></param>
        protected override void OnChangeSelection(CMenuEntry a_oldMenuEntry, CMenuEntry a_newMenuEntry)
        {
                // The casts hold for the entries this constructor adds, which are all
                // CMenuEntryTracks.
                CMenuEntryTracks oldEntry = (CMenuEntryTracks)a_oldMenuEntry;
                CMenuEntryTracks newEntry = (CMenuEntryTracks)a_newMenuEntry;

                 // The selected sub-entry carries over, so moving between rows keeps the same
                 // sub-selection.
                 newEntry.SelectedEntry = oldEntry.SelectedEntry;

        }

        protected override void OnReachDown()
        {
            // Stops at Count-1, so the last recorder can reach the top row. With 7 recorders the
            // offset tops out at 6. With an empty list the limit is -1 and the offset stays 0.
            if(m_iOffsetRecorder < CGame.m_RecordManager.GetListRecorderStored().Count-1)
            {
                m_iOffsetRecorder++;
                MenuManager.PlaySound(EMenuSound.MENU_SOUND_CHANGE);
            }
        }

        protected override void OnReachUp()
        {
            if (m_iOffsetRecorder > 0)
            {
                m_iOffsetRecorder--;
                MenuManager.PlaySound(EMenuSound.MENU_SOUND_CHANGE);
            }
        }

        public override void Update(bool a_bOtherScreenHasFocus, bool a_bCoveredByOtherScreen)
        {
            base.Update(a_bOtherScreenHasFocus, a_bCoveredByOtherScreen);
            // A fresh enumerator is taken every frame. An enumerator from an earlier frame would
            // throw on MoveNext if the list had changed since.
            m_RecorderEnumerator = CGame.m_RecordManager.GetListRecorderStored().GetEnumerator();



            float fDeltaT = CGame.m_TimeManager.m_fDeltaTime;

            // Skips offset elements. The next MoveNext then lands on the element at index offset.
            for (int j = 0; j < m_iOffsetRecorder; j++)
            {
                m_RecorderEnumerator.MoveNext();
            }

            m_RecorderEnumeratorCurrent = m_RecorderEnumerator;
            for (int i = 0; i < NB_TRACKS_DISPLAYED; i++)
            {
                // The result of MoveNext is not checked. Past the end, Current gives null for this
                // list of references, so trailing rows receive null.
                m_RecorderEnumeratorCurrent.MoveNext();
                m_aMenuEntryTrack[i].SetRecorder(m_RecorderEnumeratorCurrent.Current);
                // The index is 1-based and follows the scroll, so an offset of 2 labels the rows 3
                // to 7.
                m_aMenuEntryTrack[i].SetIndex(m_iOffsetRecorder + 1 + i);

            }

        }

        public override void Draw(GameTime gameTime)
        {

            CMenuEntry tempEntry;

            for(int i =0; i< m_lMenuEntries.Count; i++)
            {
                tempEntry = m_lMenuEntries[i];
                // The highlight needs IsActive, so no row is highlighted while IsActive is false.
                bool bSelected = IsActive && (i == m_iSelectedEntry);
                tempEntry.Draw(this, bSelected);
            }

        }

    }
}
