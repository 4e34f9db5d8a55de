/*
 * Loads the Resources asset named after T on first access and caches it; a missing asset gives
 * null and is retried on the next access.
 */
using UnityEngine;

/// <summary>
/// Resourcesの同名アセットを読み込むシングルトン。
/// </summary>
public class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.Load<T>(typeof(T).Name);
			}
			return instance;
		}
	}
}
