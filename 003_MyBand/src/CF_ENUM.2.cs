public enum EControllerType 
{
	None,
	GamePad,
	Drum,
	Guitar,

};

/// <summary>
/// PlayerIndex is pinned to 16, one past ControllerDrum, so entries added above it shift it.
/// </summary>
enum EMenuTexture
{
	/// <summary>
	/// MasterEmpty is pinned to 0 so the values can index a texture array directly.
	/// </summary>
	MasterEmpty = 0, Master,
	PlayerEmpty, PlayerGuitar, PlayerDrum, PlayerBass, PlayerZither, PlayerTabla, PlayerShehnai, PlayerViolin, PlayerHarp, PlayerBiniou,
	ControllerEmpty, ControllerGuitar, ControllerPad, ControllerDrum,
	PlayerIndex = 16, Number
}

namespace MyBand
{
	public enum EGuitarAction {
		
		EGuitarActionNote1,
		EGuitarActionNote1Diese,
		EGuitarActionNote2,
		EGuitarActionNote2Diese,
		EGuitarActionNote3,
		EGuitarActionNote3Diese,
		EGuitarActionNote4,
		EGuitarActionNote4Diese,
		EGuitarActionNote5,
	};
}
