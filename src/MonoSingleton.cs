/*
 * Gives each T one shared instance found lazily: the cached one, else the first in the scene, else
 * a new GameObject named after the type with T added.
 */
using UnityEngine;

/// <summary>
/// シーン上のコンポーネントのシングルトン。無ければ作る。
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance;
		}
	}
}
