/*
 * Spawns named, empty effect objects under this one and destroys each one after EffectTime
 * seconds, using a coroutine on this component. The last instance to wake becomes Instance.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 花火などのエフェクト。短い間だけ出るエフェクトを子に作る。
/// </summary>
public class FireworksEffectController : MonoBehaviour
{
	public static FireworksEffectController Instance { get; private set; }

	// 花火の種類数
	private const int FireworksKindCount = 3;
	// エフェクトが消えるまでの時間
	private const float EffectTime = 1.5f;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// プレステージ(新しい街)のエフェクト
	/// </summary>
	public void OpenPrestigeEffect()
	{
		OpenEffect("PrestigeEffect");
	}

	/// <summary>
	/// ゴールド獲得のエフェクト
	/// </summary>
	public void OpenCoinEffect()
	{
		OpenEffect("CoinEffect");
	}

	/// <summary>
	/// 建物の位置にランダムな花火を建物の大きさで打ち上げる
	/// </summary>
	public void PlayRandomEffect(Vector3 _position, int _mass = 1)
	{
		// Random.Range with int bounds excludes the maximum, so the name ends in a number from 1
		// to FireworksKindCount.
		var effect = OpenEffect("Fireworks_" + Random.Range(1, FireworksKindCount + 1));
		effect.position = _position;
		// The effect's size grows with the building's mass, e.g. mass 2 doubles it.
		effect.localScale = Vector3.one * _mass;
	}

	private Transform OpenEffect(string _name)
	{
		var effect = new GameObject(_name);
		effect.transform.SetParent(transform, false);
		StartCoroutine(CloseEffect(effect));
		return effect.transform;
	}

	private IEnumerator CloseEffect(GameObject _effect)
	{
		yield return new WaitForSeconds(EffectTime);
		Destroy(_effect);
	}
}
