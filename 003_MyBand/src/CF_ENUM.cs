/// <summary>
/// Number is the count of menu actions, so it must stay last for any array sized by it.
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
    Number,
};

namespace MyBand
{
    /// <summary>
    /// MENU_SOUND_NUMBER counts the sounds and must stay last.
    /// </summary>
    public enum EMenuSound
    {
        MENU_SOUND_CHANGE,
        MENU_SOUND_ACCEPT,
        MENU_SOUND_BACK,
        MENU_SOUND_WRONG,

        MENU_SOUND_NUMBER,
    };

    internal enum EParticles
    {
        Star1, Star2,
        Lotus1, Lotus2,
        Note1, Note2,
        Dot,
        Number
    };

    public enum EMenuState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden
    };
}
