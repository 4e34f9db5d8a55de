/*
 * Drives an options panel and a help panel that sit beside the game canvas under the same parent.
 * Init looks up the canvases and controls, restores the sound and vibrate toggles from
 * PlayerPrefs, shows the saved user ID if there is one, and only then attaches the listeners;
 * NotifyDestroy detaches them. Opening the options pauses time and blocks input to the game
 * canvas, and closing reverses that and writes the toggle states back to PlayerPrefs. Help swaps
 * places with the options panel, and each open or close step points the escape handler at the
 * panel that should close next.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Text;

public class OptionUiView : BaseView
{
	/// <summary>
	/// Static, so the vibrate choice is held by the class rather than by one instance. CheckSound
	/// sets it from the saved value, and it then follows the toggle at once, well before the choice
	/// is saved on close.
	/// </summary>
	public static bool isVibrate = false;
	
	// -------------------------------------------------------
	// Canvas
	// -------------------------------------------------------
	private Transform uiCanvas;// UI
	private Transform optionCanvas;// オプション
	private Transform helpCanvas;// ヘルプ
	
	// -------------------------------------------------------
	// Option
	// -------------------------------------------------------
	// 設定を閉じるボタン
	private Button optionCloseButton;
	// BGMトグル
	private Toggle bgmToggle;
	// SEトグル
	private Toggle seToggle;
	//vibrate toggle
	private Toggle vibrateToggle;

	// -------------------------------------------------------
	// Help
	// -------------------------------------------------------
	// ヘルプを閉じるボタン
	private Button helpCloseButton;
	// ヘルプを開くボタン
	private Button helpOpenButton;

	/// <summary>
	/// Holds the user ID label; CheckUserID hides it when no ID is saved.
	/// </summary>
	private Transform userIdPanel;
	private Text userIdText;
	
	private Text vibrateButtonText;
	
	private Transform helpInfoPanel;
	
	// Initialize of view.
	public override void Init()
	{
		// Root Canvas
		if (uiCanvas == null)
		{
			// The canvases are siblings of this object, found under its parent. They are looked up
			// only while still unset, so a repeated Init keeps the first references.
			uiCanvas = this.transform.parent.FindChild("GameCanvas");
		}
		
		// Help Canvas
		if (helpCanvas == null)
		{
			helpCanvas = this.transform.parent.FindChild("HelpCanvas");
		}
		
		// Option Canvas
		if (optionCanvas == null)
		{
			optionCanvas = this.transform.parent.FindChild("OptionCanvas");
		}
		
		// Get Components
		
		// Option
		optionCloseButton = optionCanvas.FindChild("Offset/Window/CloseButton").GetComponent<Button>();
		bgmToggle = optionCanvas.FindChild("Offset/Window/Panel/Sound/BGM").GetComponent<Toggle>();
		seToggle = optionCanvas.FindChild("Offset/Window/Panel/Sound/SE").GetComponent<Toggle>();
		vibrateToggle = optionCanvas.FindChild("Offset/Window/Panel/Sound/Vibrate").GetComponent<Toggle>();
			
		// Help
		helpOpenButton = optionCanvas.FindChild("Offset/Window/Panel/Help/Image").GetComponent<Button>();
		helpCloseButton = helpCanvas.FindChild("Offset/Window/CloseButton").GetComponent<Button>();
		
		userIdPanel = optionCanvas.FindChild("Offset/Window/Panel/UserID");
		userIdText = userIdPanel.FindChild("Image/Text").GetComponent<Text>();
		vibrateButtonText = optionCanvas.FindChild("Offset/Window/Panel/Sound/Vibrate/Title").GetComponent<Text>();
	
		// Help ScrollRect Contents
		if (helpInfoPanel == null)
		{
			helpInfoPanel = helpCanvas.FindChild("Offset/Window/ScrollPanel/Panel");
		}
		
		// The toggles are restored before BindingButtonListener(true) runs. Any isOn change made
		// while loading therefore reaches no listener, so loading plays no sound and calls no
		// mute.
		CheckSound();
		CheckUserID();
		
		BindingButtonListener(true);
	}
	
	void Start()
	{
		InitHelpText();
		
		//set localize text
		vibrateButtonText.text = LabelUtils.GetLocalTextSet("Option_vibrate").text;
	}
	/// <summary>
	/// RemoveAllListeners clears every listener added from script on these six controls, not only
	/// the ones added in BindingButtonListener.
	/// </summary>
	public override void NotifyDestroy ()
	{
		base.NotifyDestroy ();
		
		this.BindingButtonListener(false);
	}

	// -------------------------------------------------------
	// Methods
	// -------------------------------------------------------
	
	/// <summary>
	/// Binding button listener.
	/// </summary>
	/// <param name="_isActive">true: 登録, false: 解除</param>
	private void BindingButtonListener(bool _isActive) {
		
		if(_isActive)
		{
			// OPTION 閉じるボタン
			optionCloseButton.onClick.AddListener(OnClickCloseOption);
			
			bgmToggle.onValueChanged.AddListener(delegate(bool value) {
				this.OnClickBGMSwitch(value);
			});
	
			seToggle.onValueChanged.AddListener(delegate(bool value) {
				this.OnClickSESwitch(value);
			});

			vibrateToggle.onValueChanged.AddListener(delegate(bool value) {
			this.OnClickVibrateSwitch(value);
			});
			
			// HELP 開くボタン
	    	helpOpenButton.onClick.AddListener(OnClickOpenHelp);
	    	helpCloseButton.onClick.AddListener(OnClickCloseHelp);
		}
		
		else
		{
			// about option
			optionCloseButton.onClick.RemoveAllListeners();
			bgmToggle.onValueChanged.RemoveAllListeners();
			seToggle.onValueChanged.RemoveAllListeners();
			vibrateToggle.onValueChanged.RemoveAllListeners();
			
			//about help
			helpOpenButton.onClick.RemoveAllListeners();
			helpCloseButton.onClick.RemoveAllListeners();
		}
	}
	
	/// <summary>
	/// サウンド設定を確認する.
	/// </summary>
	private void CheckSound()
	{
		// Missing keys fall back to 1 for BGM and SE and to 0 for vibrate, so a first run starts
		// with sound on and vibration off. Any stored value other than 1 counts as off.
		bgmToggle.isOn = (PlayerPrefsUtils.GetIntFromPlayerPrefs("BGMSwitch", 1) == 1);
		seToggle.isOn = (PlayerPrefsUtils.GetIntFromPlayerPrefs("SESwitch",1) == 1);		
		vibrateToggle.isOn = (PlayerPrefsUtils.GetIntFromPlayerPrefs("VibrateSwitch",0) == 1);
		
		isVibrate = vibrateToggle.isOn;
	}
	
	private void CheckUserID()
	{
		// The null default means that a missing key and an empty string both hide the panel.
		// Otherwise the ID is placed into the localized "Option_UserID" format.
		string _userId = PlayerPrefsUtils.GetStringFromPlayerPrefs("UserID", null);
		if (string.IsNullOrEmpty(_userId))
		{
			ComponentUtils.SetActiveTransform(userIdPanel, false);
		}
		else
		{
			ComponentUtils.SetActiveTransform(userIdPanel, true);
			LabelUtils.LabelFormat(userIdText, "Option_UserID", _userId);
		}
	}

	private void InitHelpText()
	{
		// There are eight help entries, Help_1 to Help_8, under the scroll panel. The last one has
		// only a Title child, so its Contents lookup is skipped (i < 7) and only its title is set.
		// For example, at i = 0 the keys used are "Help_Title_1" and "Help_Content_1".
		int helpContentLength = 8;
		for(int i = 0; i < helpContentLength; ++i)
		{
			Transform content = helpInfoPanel.FindChild(new StringBuilder("Help_").Append(i + 1).ToString());
			Text contenLabel = content.FindChild("Title").GetComponent<Text>();
			Text contenText = null;

			if( i < helpContentLength -1)
			{
				contenText = content.FindChild("Contents").GetComponent<Text>();
			}

			LabelUtils.LabelFormat(contenLabel, new StringBuilder("Help_Title_").Append(i + 1).ToString());

			if( contenText != null )
			{
				LabelUtils.LabelFormat(contenText, new StringBuilder("Help_Content_").Append(i + 1).ToString());
			}
		}
	}
	
	/// <summary>
	/// Raises the click open option event.
	/// </summary>
	public void OnClickOpenOption()
	{		
		// Escape now runs OnClickCloseOption. Time is stopped, the game canvas raycaster is turned
		// off so its buttons get no clicks through the panel, and taps are switched off before the
		// panel appears.
		RootContext.Instance.view.SetEscapeEvent(OnClickCloseOption);
		
		SoundManager.Instance.PlaySE("SE_Yes");
		
		GamePlayContext.Instance.view.SetTimeScaleState(TimeScaleState.Stop);
		
		ComponentUtils.SetActiveGraphicRaycaster(this.uiCanvas.gameObject, false);

		GamePlayContext.Instance.view.SetTapSwitch(TapState.TapOff);
		
		ComponentUtils.SetActiveTransform(this.optionCanvas, true);
	}
	
	/// <summary>
	/// Raises the click close option event.
	/// </summary>
	public void OnClickCloseOption()
	{		
		// Undoes each step of OnClickOpenOption and then saves the toggles, so settings reach
		// PlayerPrefs only when this panel is closed.
		RootContext.Instance.view.ClearEscapeEvent(false);
		
		SoundManager.Instance.PlaySE("SE_No");

		GamePlayContext.Instance.view.SetTimeScaleState(TimeScaleState.Start);
		
		ComponentUtils.SetActiveTransform(this.optionCanvas, false);
		
		// UI ON
		ComponentUtils.SetActiveGraphicRaycaster(this.uiCanvas.gameObject, true);
		
		GamePlayContext.Instance.view.SetTapSwitch(TapState.TapOn);
		
		this.UpdateSoundSetting();
	}
	
	
	/// <summary>
	/// Raises the click BGM switch event.
	/// </summary>
	/// <param name="_value">If set to <c>true</c> value.</param>
	public void OnClickBGMSwitch(bool _value)
	{
		// Uses the same order as OnClickSESwitch: the "No" sound plays before muting, and the
		// "Yes" sound plays after unmuting.
		if(!_value)
		{
			SoundManager.Instance.PlaySE("SE_No");
		}

		SoundManager.Instance.SetBgmMute(!_value);

		if(_value)
		{
			SoundManager.Instance.PlaySE("SE_Yes");
		}
	}
	
	/// <summary>
	/// Raises the click SE switch event.
	/// </summary>
	/// <param name="_value">If set to <c>true</c> value.</param>
	public void OnClickSESwitch(bool _value)
	{
		// When SE is switched off, "SE_No" plays before SE is muted so it is still heard. When SE
		// is switched on, it is unmuted first so that "SE_Yes" can be heard.
		if(!_value)
		{
			SoundManager.Instance.PlaySE("SE_No");
		}

		SoundManager.Instance.SetSeMute(!_value);

		if(_value)
		{
			SoundManager.Instance.PlaySE("SE_Yes");
		}
	}
	
	//set vibrate switch
	public void OnClickVibrateSwitch(bool _value)
	{
		// Only the static flag changes here; PlayerPrefs gets the value later from
		// UpdateSoundSetting.
		isVibrate = _value;
	}
	
	/// <summary>
	/// Updates the sound setting.
	/// </summary>
	private void UpdateSoundSetting()
	{
		// Convert.ToInt32 maps true to 1 and false to 0, the same values CheckSound compares
		// against.
		PlayerPrefsUtils.SetIntToPlayerPrefs("BGMSwitch", System.Convert.ToInt32(this.bgmToggle.isOn));
		PlayerPrefsUtils.SetIntToPlayerPrefs("SESwitch", System.Convert.ToInt32(this.seToggle.isOn));
		PlayerPrefsUtils.SetIntToPlayerPrefs("VibrateSwitch", System.Convert.ToInt32(this.vibrateToggle.isOn));
	}

	/// <summary>
	/// 点击打开帮助.
	/// </summary>
	public void OnClickOpenHelp()
	{
		// Help replaces the options panel instead of stacking on it. Time stays stopped and game
		// input stays off, because OnClickCloseOption is not run.
		RootContext.Instance.view.SetEscapeEvent(OnClickCloseHelp);
		
		SoundManager.Instance.PlaySE("SE_Yes");
		
		ComponentUtils.SetActiveTransform(this.optionCanvas, false);
		
		ComponentUtils.SetActiveTransform(this.helpCanvas, true);
	}
	
	/// <summary>
	/// Raises the click close help event.
	/// </summary>
	public void OnClickCloseHelp()
	{
		// The escape handler is cleared and pointed back at OnClickCloseOption, so the next escape
		// closes the options panel that reappears below.
		RootContext.Instance.view.ClearEscapeEvent(false);
		RootContext.Instance.view.SetEscapeEvent(OnClickCloseOption);
		
		SoundManager.Instance.PlaySE("SE_No");
		
		ComponentUtils.SetActiveTransform(this.helpCanvas, false);
		ComponentUtils.SetActiveTransform(this.optionCanvas, true);
	}
}
