/*
 * Shows one modal alert window at a time, with an optional title, message, image and one or two
 * buttons, and floats short HUD numbers. Open fills every part from its arguments and hides any
 * text or image left null or empty. While gameplay exists, Open also stops game time and remembers
 * whether time was already stopped. ClosePopup hides the window, restores that time state and runs
 * the close callback once; a button click closes the window first and then runs its own callback.
 * The last instance to wake becomes Instance.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アラートのポップアップ(Window: Title, Message, Image, LeftButton, RightButton)とHUDメッセージ。
/// 開いている間は時間を止める(ゲームプレイ中)。
/// </summary>
public class AlertUiView : MonoBehaviour
{
	/// <summary>
	/// The HUD number rises for this many seconds at HUDMessageSpeed units per second, so it moves
	/// about one unit in total.
	/// </summary>
	private const float HUDMessageTime = 1f;
	private const float HUDMessageSpeed = 1f;

	public static AlertUiView Instance { get; private set; }

	private GameObject window;
	private Text titleText;
	private Text messageText;
	private Image image;
	private Button leftButton;
	private Button rightButton;
	private Action leftCallback;
	private Action rightCallback;
	private Action closeCallback;
	/// <summary>
	/// Whether game time was already stopped when the window opened; if so, ClosePopup returns to
	/// Stop instead of starting time.
	/// </summary>
	private bool wasTimeStop;

	void Awake()
	{
		Instance = this;
		window = transform.FindChild("Window").gameObject;
		titleText = window.transform.FindChild("Title").GetComponent<Text>();
		messageText = window.transform.FindChild("Message").GetComponent<Text>();
		image = window.transform.FindChild("Image").GetComponent<Image>();
		leftButton = window.transform.FindChild("LeftButton").GetComponent<Button>();
		rightButton = window.transform.FindChild("RightButton").GetComponent<Button>();
		// The lambdas read the callback fields at click time, so each Open's callbacks take effect
		// without adding listeners again.
		leftButton.onClick.AddListener(() => OnClickButton(leftCallback));
		rightButton.onClick.AddListener(() => OnClickButton(rightCallback));
		window.SetActive(false);
	}

	public void ClosePopup()
	{
		// A closed window returns here, so time is not touched and the close callback runs at most
		// once per opening.
		if (!window.activeSelf)
		{
			return;
		}
		window.SetActive(false);
		if (IsGamePlay())
		{
			GamePlayContext.Instance.view.SetTimeScaleState(wasTimeStop ? TimeScaleState.Stop : TimeScaleState.Start);
		}
		// The field is cleared before the callback runs, so a callback that opens a new popup
		// keeps that popup's close callback.
		Action _callback = closeCallback;
		closeCallback = null;
		if (_callback != null)
		{
			_callback();
		}
	}

	public void SetAlertMessage(AlertPopupType _type, string _message, string _title, string _leftButtonText, string _rightButtonText, Action _leftCallback, Action _rightCallback)
	{
		Open(_type, _message, _title, null, _leftButtonText, _rightButtonText, _leftCallback, _rightCallback, null);
	}

	/// <summary>
	/// The single button text goes on the right button and the left text is hidden; a path with no
	/// sprite makes Load return null, which hides the image.
	/// </summary>
	public void SetImageAlertMessage(AlertPopupType _type, string _imagePath, Action _closeCallback, string _buttonText, Action _leftCallback, Action _rightCallback)
	{
		Open(_type, null, null, Resources.Load<Sprite>(_imagePath), null, _buttonText, _leftCallback, _rightCallback, _closeCallback);
	}

	/// <summary>
	/// 位置に「+人数」を浮かべて消す
	/// </summary>
	public void ShowWorldViewHUDMessageToPeopleAmount(ElementId _elementId, int _amount, Vector2 _worldPosition)
	{
		GameObject _message = new GameObject("HUDMessage_" + _elementId);
		_message.transform.SetParent(transform, false);
		_message.transform.position = _worldPosition;
		// The "#,0" format groups thousands, e.g. 12345 becomes "+12,345".
		_message.AddComponent<Text>().text = "+" + _amount.ToString("#,0");
		StartCoroutine(FloatHUDMessage(_message));
	}

	private IEnumerator FloatHUDMessage(GameObject _message)
	{
		for (float _time = 0f; _time < HUDMessageTime; _time += Time.deltaTime)
		{
			_message.transform.Translate(new Vector3(0f, HUDMessageSpeed * Time.deltaTime, 0f));
			yield return null;
		}
		Destroy(_message);
	}

	private void Open(AlertPopupType _type, string _message, string _title, Sprite _sprite, string _leftButtonText, string _rightButtonText, Action _leftCallback, Action _rightCallback, Action _closeCallback)
	{
		SetText(titleText, _title);
		SetText(messageText, _message);
		image.sprite = _sprite;
		image.gameObject.SetActive(_sprite != null);
		// Only TwoButtonAlert shows the left button; the right button object stays active for both
		// types.
		leftButton.gameObject.SetActive(_type == AlertPopupType.TwoButtonAlert);
		SetText(leftButton.transform.FindChild("Text").GetComponent<Text>(), _leftButtonText);
		SetText(rightButton.transform.FindChild("Text").GetComponent<Text>(), _rightButtonText);
		leftCallback = _leftCallback;
		rightCallback = _rightCallback;
		closeCallback = _closeCallback;

		// The time state is captured only when the window goes from closed to open, so opening
		// over an open window keeps the first capture.
		if (!window.activeSelf && IsGamePlay())
		{
			wasTimeStop = GamePlayContext.Instance.view.IsTimeStop();
			GamePlayContext.Instance.view.SetTimeScaleState(TimeScaleState.Stop);
		}
		window.SetActive(true);
		// Moves the popup last among its siblings so it draws over them.
		transform.SetAsLastSibling();
	}

	private static void SetText(Text _text, string _value)
	{
		_text.text = _value ?? "";
		_text.gameObject.SetActive(!string.IsNullOrEmpty(_value));
	}

	private void OnClickButton(Action _callback)
	{
		// Closing first restores time and runs the close callback before the button callback, so a
		// popup opened by the button callback stays open.
		ClosePopup();
		if (_callback != null)
		{
			_callback();
		}
	}

	private static bool IsGamePlay()
	{
		return GamePlayContext.Instance != null && GamePlayContext.Instance.view != null;
	}
}
