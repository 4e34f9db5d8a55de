/// <summary>
/// タップの可否
/// </summary>
public enum TapState
{
	TapOff,
	TapOn
}
