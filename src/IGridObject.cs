/// <summary>
/// グリッドに置かれるもの。
/// </summary>
public interface IGridObject
{
	int Mass { get; }
	double Age { get; }
}
