/// <summary>
/// Runs game start through the GamePlayContext singleton. Excute prepares purchases and loads
/// initial data. GamePlay starts production, puts the view in play state with taps and time on,
/// then checks the pre-stage state.
/// </summary>
public class GamePlayCommand{
	public GamePlayCommand(){
	}
	public void Excute(){

		GamePlayContext.Instance.purchaseService.PrevPurchase();		
		// The view initializer is passed as a callback, so it may run after Excute returns.
		GamePlayContext.Instance.service.LoadInitData(GamePlayContext.Instance.view.InitiallizeFromService);

	}	

	public void CloseLoadingAndReadyToPlay()
	{
		//ロード終了
		MonoSingleton<LoadingDialogUtils>.Instance.ActiveLoading(false);
	
	}

	public void GamePlay(){
		// ゲーム開始
		GamePlayContext.Instance.service.StartGrossDomainProduction();
		GamePlayContext.Instance.view.SetGamePlayState(GamePlaySatte.Play);
		GamePlayContext.Instance.view.ActiveTapEvent(true);//タップイベント設定
		GamePlayContext.Instance.view.SetTapSwitch(TapState.TapOn);
		GamePlayContext.Instance.view.SetTimeScaleState(TimeScaleState.Start);

		PreStageManager.Instance.CheckPreStageState();
		PreStageManager.Instance.checkPreStageButtonVisible();
	}

}
