/// <summary>
/// 移動の向き
/// </summary>
public enum Direction
{
	start,
	right,
	left,
	end
}
