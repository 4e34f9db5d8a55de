/*
 * A lazily created single instance that maps each entity's current ID to the entity.
 */
using System.Collections.Generic;

/// <summary>
/// エンティティをIDで管理する。
/// </summary>
public class EntityManager
{
	private static EntityManager instance;

	private Dictionary<int, ApplicationUtils> entityMap = new Dictionary<int, ApplicationUtils>();

	public static EntityManager Instance()
	{
		if (instance == null)
		{
			instance = new EntityManager();
		}
		return instance;
	}

	/// <summary>
	/// エンティティを登録する。
	/// </summary>
	public void RegisterEntity(ApplicationUtils _entity)
	{
		// A second entity with the same ID replaces the first.
		entityMap[_entity.GetID()] = _entity;
	}

	/// <summary>
	/// エンティティを管理下から外す。
	/// </summary>
	public void RemoveEntity(ApplicationUtils _entity)
	{
		// Removal uses the entity's current ID, so it must run before the ID changes, as
		// ClearStateID does.
		entityMap.Remove(_entity.GetID());
	}
}
