using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 開発方針のポップアップ。
/// </summary>
public class PolicyManager : MonoBehaviour
{
	public static PolicyManager Instance { get; private set; }

	public Dictionary<int, Sprite> policyThumbnailRCS;
	public Dictionary<int, Sprite> policyButtonIconRC;

	public void OnClickOpenPolicy()
	{
	}

	public void OnClickCloseButton()
	{
	}

	public void OpenPolicyTitle()
	{
	}

	public void ResetBackgroundToSelected()
	{
	}
}
