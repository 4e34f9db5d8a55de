using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 開発方針のポップアップ(PolicyCanvas/Window)。開いている間は時間を止めてタップできない。
/// </summary>
public class PolicyManager : MonoBehaviour
{
	public static PolicyManager Instance { get; private set; }

	public Dictionary<int, Sprite> policyThumbnailRCS;
	public Dictionary<int, Sprite> policyButtonIconRC;

	private GameObject window;

	void Awake()
	{
		Instance = this;
		window = transform.FindChild("Window").gameObject;
		window.transform.FindChild("CloseButton").GetComponent<Button>().onClick.AddListener(OnClickCloseButton);
		window.SetActive(false);
	}

	public void OnClickOpenPolicy()
	{
		RootContext.Instance.view.SetEscapeEvent(OnClickCloseButton);
		SoundManager.Instance.PlaySE("SE_Yes");
		GamePlayContext.Instance.view.SetTimeScaleState(TimeScaleState.Stop);
		GamePlayContext.Instance.view.SetTapSwitch(TapState.TapOff);
		window.SetActive(true);
	}

	public void OnClickCloseButton()
	{
		RootContext.Instance.view.ClearEscapeEvent(false);
		SoundManager.Instance.PlaySE("SE_No");
		GamePlayContext.Instance.view.SetTimeScaleState(TimeScaleState.Start);
		GamePlayContext.Instance.view.SetTapSwitch(TapState.TapOn);
		window.SetActive(false);
	}

	public void OpenPolicyTitle()
	{
	}

	public void ResetBackgroundToSelected()
	{
	}
}
