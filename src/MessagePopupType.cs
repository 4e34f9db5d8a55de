/// <summary>
/// メッセージのポップアップの種類
/// </summary>
public enum MessagePopupType
{
	TwoButton
}
