/// <summary>
/// ポップアップの種類 (Google Analyticsの画面名)
/// </summary>
public enum PopupType
{
	ListPopup,
	ShopMenu
}
