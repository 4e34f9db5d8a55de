using UnityEngine;

/// <summary>
/// View/Contextの基底。ステートマシンのエンティティIDを持つ。
/// </summary>
public class ApplicationUtils : MonoBehaviour
{
	private int entityID;

	/// <summary>
	/// エンティティIDを設定する。
	/// </summary>
	public void SetID(int _id)
	{
		entityID = _id;
	}

	/// <summary>
	/// エンティティIDを取得する。
	/// </summary>
	public int GetID()
	{
		return entityID;
	}

	/// <summary>
	/// エンティティIDをクリアし、管理下から外す。
	/// </summary>
	public void ClearStateID()
	{
		EntityManager.Instance().RemoveEntity(this);
		entityID = 0;
	}
}
