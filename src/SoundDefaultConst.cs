/// <summary>
/// Names the gameplay background music and six sound effect cues as strings, each equal to its own
/// constant's name.
/// </summary>
public class SoundDefaultConst {

	public const string GamePlay_BGM		= "GamePlay_BGM";

	// SE
	public const string SE_Yes				= "SE_Yes";
	public const string SE_No				= "SE_No";
	public const string SE_Construct		= "SE_Construct";
	public const string SE_Complete			= "SE_Complete";
	public const string SE_Fanfare			= "SE_Fanfare";
	public const string SE_Telphone			= "SE_Telphone";
}
