/// <summary>
/// ロックされるもの。
/// </summary>
public interface ILocked
{
	bool IsLocked { get; }
	void Unlock();
	void Lock();
}
