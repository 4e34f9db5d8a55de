/// <summary>
/// HUDメッセージの種類
/// </summary>
public enum ElementId
{
	Gold,
	Food
}
