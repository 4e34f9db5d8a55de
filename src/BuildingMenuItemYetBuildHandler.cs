/// <summary>
/// 建物リストの未建設の項目。
/// </summary>
public class BuildingMenuItemYetBuildHandler : BuildingMenuItemBaseHandler
{
}
