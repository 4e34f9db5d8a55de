/// <summary>
/// アラートのボタン数
/// </summary>
public enum AlertPopupType
{
	OneButtonAlert,
	TwoButtonAlert
}
