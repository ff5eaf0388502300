namespace SoulEngine.Game
{
    //Input enums
    public enum EButtonState
    {
        /// <summary>
        /// Order matters only for display; the button logic compares states by name.
        /// </summary>
        BUTTON_STATE_NORMAL,                  // Indicateur de bouton
        BUTTON_STATE_OVER,          // Indicateur de bouton
        BUTTON_STATE_PRESSED,                 // Indicateur de bouton
        BUTTON_STATE_HOLD,
        BUTTON_STATE_RELEASE,
        BUTTON_STATE_REPEAT_PRESSED
    }
}
