/*
 * Shows the title screen and gates the start button. Init caches the canvas, offset, start button,
 * button group and version-number children, and registers the click handler.
 * InitiallizeFromService then starts the TitleFadein coroutine, which loads a background prefab,
 * fades it in, shows the version number and start button, and after one more second sets canStart.
 * Until canStart is set, OnClickGameStart ignores clicks. BlinkStartButton runs a separate
 * coroutine that pulses the button's alpha until a click clears isBlinking.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TitleView : BaseView
{
    private Transform uiCanvas;
    private Transform offset;

    private GameObject titleBGRC;
    private CanvasGroup titleBGGroup;
    private CanvasGroup startButtonGroup;
    private Button gameStartButton;

    private Transform startButtonTrasnform;

    private Transform versionNo;
    private Text versionNoText;

    /// <summary>
    /// Set only at the end of TitleFadein; OnClickGameStart does nothing while this is false.
    /// </summary>
    private bool canStart = false;
    /// <summary>
    /// Guards BlinkStartButton against starting a second blink coroutine, and doubles as the loop
    /// condition that ends the blink.
    /// </summary>
    private bool isBlinking = false;

    /// <summary>
    /// Alpha gained per second during the background fade, so 1 makes the fade take about one
    /// second.
    /// </summary>
    private float bgFadeinSpeed = 1f;
    private float buttonBlinkSpeed = 2f;

    private string versionNoLabel = "Ver.{0}";

    #region Unity Message
    public override void Init()
    {
        if( uiCanvas == null ){
            uiCanvas = this.transform.parent.FindChild("Canvas");
        }

        if( offset == null ){
            offset = uiCanvas.FindChild("Offset");
        }

        if( startButtonTrasnform == null ){
            startButtonTrasnform = offset.FindChild("StartButton");
			}

        if( startButtonGroup == null ){
            startButtonGroup = startButtonTrasnform.GetComponent<CanvasGroup>();
        }

        if( gameStartButton == null ){
            gameStartButton = offset.GetComponent<Button>();
        }
        // The listener added here is cleared by RemoveAllListeners in NotifyDestroy.
        gameStartButton.onClick.AddListener(OnClickGameStart);


        if( versionNo == null ){
 			versionNo = uiCanvas.FindChild("VersionNo");
        }
        versionNoText = versionNo.FindChild("VersionNo").GetComponent<Text>();
    }

    public override void NotifyDestroy()
    {
        base.NotifyDestroy();
 		gameStartButton.onClick.RemoveAllListeners();
    }
    #endregion

    public void InitiallizeFromService()
    {
		// The coroutine is started by name, so the string must match the TitleFadein method name.
		StartCoroutine("TitleFadein");
		versionNoText.text = string.Format(versionNoLabel, GetAppVersionUtils.GetAppVersionName());
    }

    private void LoopUpdate( object sender, System.EventArgs e )
    {

    }

    private IEnumerator TitleFadein()
    {
        yield return null;

        //　Splashはクリック操作無しでGotoNextSceneになるので、最終的にTitle BGのロードをさせておく。
        GetTitleBG();
        yield return null;

        float titleBGAlpha = 0;

        // Alpha grows by elapsed frame time, so the fade's length does not depend on frame rate;
        // at 60 fps each step adds about 0.017.
        do{
            titleBGAlpha += Time.deltaTime * bgFadeinSpeed;

            titleBGGroup.alpha = titleBGAlpha;
            yield return null;
        } while( titleBGAlpha < 1f );


        ComponentUtils.SetActiveTransform(versionNo, true);
        ComponentUtils.SetActiveTransform(startButtonTrasnform, true);




        // Keeps the button unclickable for one second after it appears.
        yield return new WaitForSeconds(1f);

        canStart = true;





    }

	/// <summary>
	/// ゲームスタートボタン点滅
	/// </summary>
	public void BlinkStartButton()
	{
		if (isBlinking){
			return;
		}
		isBlinking = true;
		StartCoroutine("BlinkStartButtonStart");
	}

	/// <summary>
	/// _time grows 2 per second and PingPong over length 1 returns to 0 every 2 units, so the alpha
	/// goes 1 → 0 → 1 once per second.
	/// </summary>
	private IEnumerator BlinkStartButtonStart(){
		var _time = 0f;
		var _length = 1f;
		while (isBlinking){
			_time += buttonBlinkSpeed * Time.deltaTime;
			startButtonGroup.alpha = 1f - Mathf.PingPong(_time, _length);
			yield return null;
		}
	}

    private void GetTitleBG()
    {
        string addStr = "10";

        // Picks the resource suffix: Japanese system language uses a different background prefab
        // than every other language.
        switch( Application.systemLanguage ){
            case SystemLanguage.Japanese:
                addStr = "22";
                break;
            default:
                break;
        }

        if( titleBGRC == null ){
            titleBGRC = Resources.Load ("Title/TitleBG_" + addStr) as GameObject;
		}
        var titleBG = Instantiate(titleBGRC) as GameObject;
        // Passing false keeps the prefab's local layout instead of preserving its world position
        // under the new parent.
        titleBG.transform.SetParent( offset, false );

        // Moves the start button to the end of the sibling list so it draws above the newly added
        // background.
        startButtonGroup.transform.SetAsLastSibling();

        if( titleBGGroup == null ){
            titleBGGroup = titleBG.GetComponent<CanvasGroup>();
        }

        // Drops the prefab reference so UnloadUnusedAssets can release the loaded asset; the
        // instance already created is unaffected.
        titleBGRC = null;

        Resources.UnloadUnusedAssets();

    }

    public void OnClickGameStart()
    {
        if( !canStart ){
            return;
        }

        SoundManager.Instance.PlaySE("SE_Yes");
		isBlinking = false;
        TitleContext.Instance.command.GotoNextScene();
    }



}
