/// <summary>
/// Enumerations shared across the game: menu actions, sounds and states, controller and instrument
/// kinds, drum and guitar sounds and animations, and the texture, sound and localized-text indexes
/// used by the screens. Most enums end with a Number member. Because it comes last, its value is
/// the count of the members before it, and code uses it to size arrays, as CMenuEntryFile does with
/// EFileTexture.Number. EMenuAction, EControllerType and EMenuTexture sit outside the MyBand
/// namespace; the rest are inside it.
/// </summary>
public enum EMenuAction
{
    Up,
    Down,
    Left,
    Right,
    Validate,
	Back,
	Start,
	Select,
	Play,
	Record,
	MetronomeDec,
	MetronomeInc,
    /// <summary>
    /// Number is 12 here (Up is 0 through MetronomeInc at 11), so it can bound a loop over every
    /// action.
    /// </summary>
    Number,
};

namespace MyBand
{
    public enum EMenuSound
    {
        MENU_SOUND_CHANGE,
        MENU_SOUND_ACCEPT,
        MENU_SOUND_BACK,
        MENU_SOUND_WRONG,

        MENU_SOUND_NUMBER,
    };

    /// <summary>
    /// Unlike most enums here, this one is internal, so it is only visible inside this assembly.
    /// </summary>
    internal enum EParticles
    {
        Star1, Star2,
        Lotus1, Lotus2,
        Note1, Note2,
        Dot,
        Number
    };

    /// <summary>
    /// The order follows a screen's lifecycle: TransitionOn, then Active, then TransitionOff, then
    /// Hidden.
    /// </summary>
    public enum EMenuState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden
    };
}

public enum EControllerType 
{
	None,
	GamePad,
	Drum,
	Guitar,

};

enum EMenuTexture
{
	MasterEmpty = 0, Master,
	PlayerEmpty, PlayerGuitar, PlayerDrum, PlayerBass, PlayerZither, PlayerTabla, PlayerShehnai, PlayerViolin, PlayerHarp, PlayerBiniou,
	ControllerEmpty, ControllerGuitar, ControllerPad, ControllerDrum,
	/// <summary>
	/// ControllerDrum already has the value 15, so the explicit 16 is the value PlayerIndex would
	/// get anyway, and Number comes out as 17.
	/// </summary>
	PlayerIndex = 16, Number
}

namespace MyBand
{
	public enum EInstrument
	{
		/// <summary>
		/// The members from None to Biniou run in the same order as the ELocText entries from None
		/// to Biniou.
		/// </summary>
		None, Guitar, Drum, Bass, Zither, Tabla, Shehnai, Violin, Harp, Biniou,
		Number
	};

	public enum EGameMode
	{
		None,
		Live,
		Studio,
		StudioChooseController,
	};

	public enum PresenceMode
	{
		StartingGame,
		MainMenu,
		PlayingLive,
		PlayingStudio,
		Number,

	};

	public enum ETuto
	{
		Move, Exit, Wall, Hardcore1, Hardcore2,
		Number
	};

	public enum ERecorderState
	{
		Recording,
		Playing,
		Idle,

	};


	/// <summary>
	/// This list adds four D-pad entries and puts MetronomeInc before MetronomeDec. Its values
	/// therefore do not line up with EMenuAction's, so a plain cast between the two enums gives the
	/// wrong member.
	/// </summary>
	public enum EControllerInput
	{
		Up,
		Down,
		Left,
		Right,
		DPadUp,
		DPadDown,
		DPadLeft,
		DPadRight,
		Validate,
		Back,
		Start,
		Select,
		Play,
		Record,
		MetronomeInc,
		MetronomeDec,
		Number

	};

	public enum EDrumSound
	{
		Snare,
		HH,
		Kick,
		Crash,
		Tom,
		Number,

	};

	public enum EDrumInput
	{
		Red,
		Yellow,
		Blue,
		Green,
		Orange,

		Number,

	};
	
	public enum EDrumAnimation
	{
		Loop,
		Note1,
		Note2,
		Note3,
		Note4,
		Note5,

		Number,
	};



	/// <summary>
	/// The sound slots of the instruments built on the guitar (biniou, shehnai, violin, zither):
	/// the five notes take the slots of EGuitarSound's five notes, the octave-4 ones its sharps.
	/// </summary>
	public enum EInstrumentSound
	{
		A3,
		AS3,
		B3,
		C3,
		D3,
		A4,
		AS4,
		C4,
		D4,
	};

	public enum EGuitarAnimation
	{
		Loop,
		Note1,
		Note2,
		Note3,
		Note4,
		Note5,

		Number,
	};

	public enum ESpectrum
	{
		One,
		Two,
		Three,
		Four,
		Five,

		Number,
	};

	public enum EMetronomeSound
	{
		Sound1,
		Sound2,

		Number,
	};

	/// <summary>
	/// The nine Instrument slots match the nine EInstrument members after None. Each button texture
	/// is followed by its Over variant, so a button's Over texture is always its normal index plus
	/// one.
	/// </summary>
	enum ETracksTexture
	{
		Instrument1,
		Instrument2,
		Instrument3,
		Instrument4,
		Instrument5,
		Instrument6,
		Instrument7,
		Instrument8,
		Instrument9,

		Play,
		PlayOver,

		Stop,
		StopOver,

		MuteOff,
		MuteOffOver,

		MuteOn,
		MuteOnOver,

		Delete,
		DeleteOver,

		Spectrum1,
		Spectrum2,
		Spectrum3,
		Spectrum4,
		Spectrum5,

		Number,
	}

	enum EStudioTexture
	{
		RecordOn,
		RecordOff,
		PlayOff,
		PlayOn,
		Stop,
		StopDown,
		MetronomeBip,
		Metronome,

		Number,
	};

	enum EStudioSound
	{
		Start,

		Number,
	}


	enum EConcertTexture
	{
		Spot1,
		Spot2,
		Spot3,
		Spot4,
		Spot5,
		Spot6,
		Spot7,
		Spot8,
		Spot9,
		Spot10,

		Number
	}

	enum EConcertSound
	{
		Start,
		CrowdHappy1,
		CrowdHappy2,
		CrowdUnhappy,
		CrowdHappyLoop,

		Number,
	}

	/// <summary>
	/// Number is 4 here, which sizes CMenuEntryFile's texture array; Load and LoadOver are 2 and 3.
	/// </summary>
	enum EFileTexture
	{
		Delete,
		DeleteOver,

		Load,
		LoadOver,

		Number
	}

	public enum ELocLanguage
	{
		French,
		English,

		Number
	}

	/// <summary>
	/// Number ends the list, so its value is the total count of localized texts; a new text must go
	/// before it.
	/// </summary>
	public enum ELocText
	{
		// GENERAL
		Loading,

		//MENU
		MenuLive,
		MenuStudio,
		MenuOptions,
		MenuExit,
		MenuBuy,
		MenuCredits,

		//OPTIONS
		MenuOptionsLanguage,
		MenuOptionsMusic,
		MenuOptionsEffects,
		MenuOptionsVibration,
		MenuOptionsBack,
		MenuOptionsApply,

		MenuOptionsEnglish,
		MenuOptionsOn,
		MenuOptionsOff,

		//PAUSE
		MenuPauseTitle,
		MenuPauseBack,
		MenuPauseOptions,
		MenuPauseExit,
		MenuPauseConfirm,
		MenuPauseStudioChangeInstrument,
		MenuPauseStudioSave,
		MenuPauseStudioLoad,

		// MENU LIVE
		MenuChooseGameNew,
		MenuChooseGameContinue,
		MenuChooseGameChapter,
		MenuChooseGameBack,

		// MENU CHAPTERS
		MenuChaptersLevel,
		MenuChaptersBack,

		// MENU SEQUENCES
		MenuTracks,

        // MESSAGE BOX
        MsgBoxExitMsg,
        MsgBoxExitAccept,
        MsgBoxExitCancel,

		// INSTRUMENT
		MessageImpossibleBuyTitle,
		MessageImpossibleBuyMsg,
		
		MenuChooseController,
		ChangeInstrument,
		ValidateInstrument,
		StartPlaying,
		BackCancel,
		HowToRecord,
		HowToListen,
		HowToTracks,
		HowToMetronomeInc,
		HowToMetronomeDec,

		HowToTitle1,
		HowToTitle2,
		HowToTitle3,
		HowToPage1,
		HowToPage2,
		HowToPage3,
		HowToPage4,
		HowToPage5,

		// TOOLS
		None,
		Guitar,
		Drum,
		Bass,
		Zither,
		Tabla,
		Shehnai,
		Violin,
		Harp,
		Biniou,
		Player,
		Ready,

		PressStart1,
		PressStart2,

		HowToPlay,

		Record,

		SaveError,
		FileAlreadyExists,

		Yes,
		No,

		SongName,
		EnterSongName,

        // MENU FILE MANAGER
		MenuFileManager,

		// METRONOME
		MetronomeSet,

        // DELETE SONG
		Delete,
		DeleteConfirm,

		// end
		Number,

	};

	public enum ELocTexure
	{
		HowToPlay,

		Number
	}
}
