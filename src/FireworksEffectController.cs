using UnityEngine;

/// <summary>
/// 花火などのエフェクト。
/// </summary>
public class FireworksEffectController : MonoBehaviour
{
	public static FireworksEffectController Instance { get; private set; }

	public void OpenPrestigeEffect()
	{
	}

	public void OpenCoinEffect()
	{
	}

	public void PlayRandomEffect(Vector3 _position, int _mass = 1)
	{
	}
}
