using UnityEngine;

/// <summary>
/// Pref keys and control ids shared by the screens. Control ids are 1-based in button order.
/// </summary>
public class GameData {

	public const string PREFS_MUSIC_STATE = "PREFS_MUSIC_STATE";
	public const string PREFS_SOUND_STATE = "PREFS_SOUND_STATE";
	public const string PREFS_PLAYER_CONTROL_SIMUL = "PREFS_PLAYER_CONTROL_SIMUL";

	public const int CONTROL_TOUCH_ID = 1;
	public const int CONTROL_TILT_ID = 2;
	public const int CONTROL_STEERWHEEL_ID = 3;
}
