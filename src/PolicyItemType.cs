/// <summary>
/// 開発方針の項目の種類
/// </summary>
public enum PolicyItemType
{
	NoPolicy,
	Policy,
	PolicyWithNewCity
}
