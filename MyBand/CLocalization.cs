/*
 * Maps a text id and a language to a display string, and a texture id and a language to a texture
 * asset name, by indexing two fixed two-dimensional tables. Rows follow the order of the ELocText
 * and ELocTexure enums and columns follow ELocLanguage, so adding or reordering an enum value
 * needs the matching row or column here. The one-argument overloads read CGame.m_eLanguage on
 * every call, so a language change applies to the next lookup without reloading anything.
 */
using SoulEngine.Game;
using SoulEngine.Graphic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MyBand
{
    /// <summary>
    /// Holds no instance state; every lookup is static and returns the stored string directly.
    /// </summary>
    public class CLocalization
    {
        /// <summary>
        /// The first column holds French and the second English, so ELocLanguage must give French
        /// the value 0 and English 1 for lookups to return the right language. Several rows repeat
        /// the same wording under different ids, such as the Retour/Back rows, the two quit
        /// confirmations and the two Options rows, because each row is reached only through its own
        /// enum value. Some entries contain newlines to lay out multi-line help text. The
        /// LOCTEXT_FRENCH row holds each language's own name for the language option.
        /// </summary>
        static private string[,] s_aastrLocText = new string[,]
        {
            { "Chargement", "Loading" },			// LOCTEXT_LOADING
			{ "Live", "Live" },						// LOCTEXT_LIVE
			{ "Studio", "Studio" },					// LOCTEXT_STUDIO
			{ "Options", "Options" },				// LOCTEXT_OPTIONS
			{ "Quitter", "Exit" },					// LOCTEXT_QUIT
			{ "Acheter", "Buy" },					// LOCTEXT_BUY
            { "Credits", "Credits" },				// LOCTEXT_CREDITS
			{ "Langue", "Language" },				// LOCTEXT_LANGUAGE
			{ "Musique", "Music" },					// LOCTEXT_MUSIC
			{ "Sons", "Sounds" },					// LOCTEXT_SOUNDS
			{ "Vibration", "Vibration" },			// LOCTEXT_VIBRATION
			{ "Retour", "Back" },					// LOCTEXT_BACK
			{ "Appliquer", "Apply" },				// LOCTEXT_APPLY
			{ "Francais", "English" },				// LOCTEXT_FRENCH
			{ "Active", "On" },						// LOCTEXT_ACTIVE
			{ "Desactive", "Off" },					// LOCTEXT_INACTIVE
			{ "Pause", "Pause" },					// LOCTEXT_PAUSE
			{ "Retour au jeu", "Resume game" },		// LOCTEXT_RESUM
			{ "Options", "Options" },				// LOCTEXT_OPTIONS
			{ "Quitter la partie", "Quit game" },	// LOCTEXT_QUITGAME
            { "Êtes vous sûr de vouloir quitter ?", "Are you sure you want to quit ?" }, // LOCTEXT_CONFIRMQUIT
            { "Changer d'instrument", "Change instrument" },	// LOCTEXT_CHANGEINSTRUMENT
            { "Sauvegarder la chanson", "Save song" },			// LOCTEXT_SAVESONG
            { "Charger une chanson", "Load song"},				// LOCTEXT_LOADSONG
            { "Nouvelle partie", "New game" },					// LOCTEXT_NEW
            { "Continuer", "Continue" },						// LOCTEXT_CONTINUE	
            { "Chapitres", "Chapters" },						// LOCTEXT_CHAPTERS	
            { "Retour", "Back" },								// LOCTEXT_BACK_CHAPTERS	
            { "Niveau", "Level" },								// LOCTEXT_LEVEL_CHAPTERS	
            { "Retour", "Back" }, 								// LOCTEXT_BACK_LEVEL
            { "Pistes", "Tracks"},								// LOCTEXT_TRACK_GAME
            { "Êtes vous sûr de vouloir quitter ?", "Are you sure you want to exit ?"},	// LOCTEXT_CONFIRMEXIT
            { "Accepter", "Accept" },								// LOCTEXT_ACCEPT
            { "Annuler", "Cancel"},									// LOCTEXT_CANCEL
            { "Achat impossible", "Impossible to buy"},				// LOCTEXT_BUY_IMPOSSIBLE
            { "Impossible d'acheter le jeu avec ce profil", "Impossible to buy the game using this profile"},	// LOCTEXT_TEXT_BUY_IMPOSSIBLE
            { "Choisis ton instrument", "Select your instrument"},	// LOCTEXT_STUDIO_SELECT
            { "Changer d'instrument", "Change instrument"},			// LOCTEXT_STUDIO_CHANGE
            { "Valider ton instrument", "Validate instrument"},		// LOCTEXT_STUDIO_VALIDATE
            { "Commencer à jouer", "Start playing"},				// LOCTEXT_STUDIO_START
            { "Retour/Annuler", "Back/Cancel"},						// LOCTEXT_STUDIO_BACK
            { "Démarrer/Arrêter enregistrement", "Start/Stop recording"},	// LOCTEXT_STUDIO_RECORD
            { "Démarrer/Arrêter écoute", "Start/Stop listening" }, // LOCTEXT_STUDIO_LISTEN
            { "Organiser tes pistes", "Manage your tracks"},		// LOCTEXT_STUDIO_PAD
            { "Augmenter le bpm du métronome", "Increase bpm metronome"}, // LOCTEXT_STUDIO_BPM_PLUS
            { "Diminuer le bpm du métronome", "Decrease bpm metronome"}, // LOCTEXT_STUDIO_BPM_MINUS
            { "Jouer avec un instrument :", "Play with an instrument :"},	// LOCTEXT_HOWTO_PLAY_WITH_INSTRUMENT
            { "Jouer au pad :", "Play with a pad :"},							// LOCTEXT_HOWTO_PLAY_WITH_PAD
            { "Studio :", "Studio :"},											// LOCTEXT_HOWTO_PLAY_WITH_PAD_UNCUT
            { "Utilise ton instrument\npour jouer des notes\n", "Use your instrument\nto play notes\n"}, // LOCTEXT_HOWTO_PLAY_NOTES,
            { "Chaque bouton éclairé permet\nde jouer une note\n", "Each highlighted button can be used\nto play a note\n"}, // LOCTEXT_HOWTO_PLAY_HIT
            { "Avec les instruments a percussion\n(batterie, tabla...), presse une\ntouche pour jouer une note", "With percussion instruments\n(drum, tabla...), just press\n a key to play a note"}, // LOCTEXT_HOWTO_PLAY_HIT_DRUM,
            { "Avec les autres instruments,\nmaintien une touche et utilise\nle stick pour jouer la note", "With other instruments,\nhold a key and use the\nstick to play a note"}, // LOCTEXT_HOWTO_PLAY_HIT_OTHER
            { "Maintien deux touches pour\njouer une note demi ton\n", "Hold two keys to play\na half-tone note\n"}, // LOCTEXT_HOWTO_PLAY_HOLD
            { "Aucun", "None"},	// LOCTEXT_NOINSTRUMENT
            { "Guitare", "Guitar"}, // LOCTEXT_GUITAR
            { "Batterie", "Drum"}, // LOCTEXT_DRUM
            { "Basse", "Bass"}, // LOCTEXT_BASS
            { "Cithare", "Zither"}, // LOCTEXT_ZITHER
            { "Tabla", "Tabla"}, // LOCTEXT_TABLA
            { "Shehnai", "Shehnai"}, // LOCTEXT_SHEHNAI
            { "Violon", "Violin"}, // LOCTEXT_VIOLIN
            { "Harpe", "Harp"}, // LOCTEXT_HARP
            { "Biniou", "Biniou"}, // LOCTEXT_BINIOU
            { "Joueur", "Player" }, // LOCTEXT_PLAYER
            { "Prêt", "Ready" }, // LOCTEXT_READY
            { "Appuyez sur", "Press" }, // LOCTEXT_PRESS
            { "Start", "Start" }, // LOCTEXT_START
            { "Comment Jouer", "How To Play" }, // LOCTEXT_HOWTOPLAY
            { "Enregistrer", "Record" }, // LOCTEXT_RECORD
            { "Erreur", "Save error"}, // LOCTEXT_ERRORSAVE
            { "Une chanson de même nom existe dejà, voulez vous l'écraser ?", "A song with the same name already exists, do you want to overwrite it ?" }, // LOCTEXT_ERRORSAVESONG
            { "Oui", "Yes" }, // LOCTEXT_YES
            { "Non", "No" }, // LOCTEXT_NO
            { "Nom de la chanson", "Song name" }, // LOCTEXT_TITLE_NAME
            { "Entrez le nom de la chanson", "Enter the song name" }, //LOCTEXT_ENTER_SONGNAME
            { "Charger une chanson", "Load song" }, //LOCTEXT_TITLE_LOAD
            { "BPM du metronome", "Metronome's BPM" }, //LOCTEXT_TITLE_BPM
            { "Suppression", "Delete" }, //LOCTEXT_TITLE_DELETE
            { "Etes vous sur de vouloir supprimer la chanson ?", "Are you sure you want to delete the song ?" } //LOCTEXT_TEXT_DELETE
        };

		/// <summary>
		/// Uses the same column order as the text table; it has a single row, so the only valid
		/// texture id is 0.
		/// </summary>
		static private string[,] s_aastrLocTexture = new string[,]
        {
            { "howtoplay_fr", "howtoplay_en" },			// LOCTEXTURE_HOWTOPLAY_EXPLAINATION
        };

		/// <summary>
		/// Direct two-dimensional index with no check of its own, so an id or language past the
		/// table size throws IndexOutOfRangeException. For example, text id 0 with language 1
		/// returns Loading.
		/// </summary>
		public static string GetLocText(ELocText a_eText, ELocLanguage a_eLanguage)
		{
			return( s_aastrLocText[(int)a_eText, (int)a_eLanguage] );
		}

		/// <summary>
		/// Reads the game's current language on each call instead of keeping a copy.
		/// </summary>
		public static string GetLocText(ELocText a_eText)
		{
			return ( GetLocText( a_eText, CGame.m_eLanguage ) );
		}

		/// <summary>
		/// Same lookup on the texture table, returning an asset name; id 0 with language 0 gives
		/// howtoplay_fr.
		/// </summary>
		public static string GetLocTexture(ELocTexure a_eText, ELocLanguage a_eLanguage)
		{
			return ( s_aastrLocTexture[(int)a_eText, (int)a_eLanguage] );
		}

		/// <summary>
		/// Current-language form of GetLocTexture, working the same way as the text overload.
		/// </summary>
		public static string GetLocTexture(ELocTexure a_eText)
		{
			return ( GetLocTexture( a_eText, CGame.m_eLanguage ) );
		}
    }
}
