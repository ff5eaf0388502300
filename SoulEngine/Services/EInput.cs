namespace SoulEngine.Services
{
    public enum EHardwareType
	{
		KEYBOARD,
		PAD,
        /// <summary>
        /// Count of hardware types; it must stay last.
        /// </summary>
        HARDWARE_TYPE_NUMBER
	};

	public enum EInputId
	{
        // Keyboard
        // ==============
		 A =0,
		 B,
		 C ,
		 D ,
		 E ,
		 F ,
		 G ,
		 H ,
		 I ,
		 J ,
		 K ,
		 L ,
		 M ,
		 N ,
		 O ,
		 P ,
		 Q ,
		 R ,
		 S ,
		 T ,
		 U ,
		 V ,
		 W ,
		 X ,
		 Y ,
		 Z ,
		 SPACE ,
		 ENTER ,
		 CTRL ,
		 SHIFT ,
         ALT ,
		 LEFT ,
		 RIGHT ,
		 UP ,
		 DOWN ,
        /// <summary>
        /// Number of keyboard ids; pad ids start right after it, so adding a key shifts every pad
        /// value.
        /// </summary>
        INPUT_ID_KEY_NUMBER,
        //Pad
        // ==============
        PAD_FIRST = 0 + INPUT_ID_KEY_NUMBER,
        // Button
        BUTTON_A = PAD_FIRST,
	 BUTTON_B ,
	 BUTTON_X ,
	 BUTTON_Y ,
	 BUTTON_SELECT ,
	 BUTTON_START ,
	 BUTTON_LB ,
	 BUTTON_RB ,
	 BUTTON_LS ,
	 BUTTON_RS ,
	// DPad
	 DPAD_LEFT ,
	 DPAD_UP ,
	 DPAD_RIGHT ,
	 DPAD_DOWN ,
        // Analog
	 PAD_FIRST_ANALOG ,
	 /// <summary>
	 /// Sentinel shares its value with the first trigger, so analog ids start at the same number as
	 /// PAD_FIRST_ANALOG.
	 /// </summary>
	 TRIGGER_LT = PAD_FIRST_ANALOG ,
	 TRIGGER_RT ,
	 STICK_LEFT_LEFT ,
	 STICK_LEFT_RIGHT ,
	 STICK_LEFT_UP ,
	 STICK_LEFT_DOWN ,
	 STICK_RIGHT_LEFT ,
	 STICK_RIGHT_RIGHT ,
	 STICK_RIGHT_UP ,
	 STICK_RIGHT_DOWN ,
     INPUT_ID_TOTAL_NUMBER,
     /// <summary>
     /// Number of pad ids, the total minus the keyboard count.
     /// </summary>
     INPUT_ID_PAD_NUMBER = INPUT_ID_TOTAL_NUMBER- INPUT_ID_KEY_NUMBER
	};

	public enum EInputState
	{
		// Input has never been pressed
		NONE,
		// Input has been pressed on last frame
		PRESSED, 
		// Input has been hold during all last frame
		HOLD,
		// Input has been released on last frame
		RELEASED,
        INPUT_STATE_NUMBER
	};
}
