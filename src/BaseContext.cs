using UnityEngine;
using System;
using UniRx;
using System.Collections.Generic;
using Fabric.Answers;

public class BaseContext : ApplicationUtils
{
	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		// Unity calls Awake before Start, so Init in a subclass runs before StartCommand and
		// before the first UpdateCommand.
		Init();
	}

	/// <summary>
	/// 開始
	/// </summary>
	void Start()
	{
		StartCommand();
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		UpdateCommand();
	}

	/// <summary>
	/// 後更新
	/// </summary>
	void LateUpdate()
	{
		LateUpdateCommand();
	}
	
	/// <summary>
	/// 削除
	/// </summary>
	void OnDestroy()
	{
		NotifyDestroy();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected virtual void Init()
	{

	}
	
	/// <summary>
	/// 開始処理
	/// </summary>
	protected virtual void StartCommand()
	{
		//Google Analystics StartScreen log
		if(RootContext.Instance.GoogleAnalystics)
		{
			// This runs once per object, from Start, after the Awake-time Init.
			GoogleAnalyticsLogScreen();
		}
	}
	
	/// <summary>
	/// 更新処理
	/// </summary>
	protected virtual void UpdateCommand()
	{
		
	}

	/// <summary>
	/// 後更新処理
	/// </summary>
	protected virtual void LateUpdateCommand()
	{
		
	}

	/// <summary>
	/// 破棄通達処理
	/// </summary>
	protected virtual void NotifyDestroy()
	{
		
	}

	/// <summary>
	/// Google Analystics画面Enter感知
	/// </summary>
	protected virtual void GoogleAnalyticsLogScreen()
	{
		// With no analytics instance present, no screen is logged and nothing is dispatched.
		if(!GoogleAnalyticsV4.instance)
		{
			return;
		}
		
		GameState gameState = RootContext.Instance.gameStateMachine.gameState;
		switch(gameState)
		{
		// The splash state logs no screen hit. It only dispatches the hits already queued.
		case GameState.Splash:
			GoogleAnalyticsV4.instance.DispatchHits ();
			break;
		default:
			// The screen name is the enum member name, so GameState.Title is sent as "Title".
			// Renaming a member changes the name that gets reported.
			GoogleAnalyticsV4.instance.LogScreen(new AppViewHitBuilder().SetScreenName(gameState.ToString()));
			break;
		}
	}

	/// <summary>
	/// Google Analystics Popup画面Enter感知
	/// </summary>
	public void GoogleAnalyticsLogScreenToPopup(PopupType _popupType)
	{
		if(RootContext.Instance.GoogleAnalystics)
		{
			GoogleAnalyticsV4.instance.LogScreen(new AppViewHitBuilder().SetScreenName(_popupType.ToString()));
		}
	}

	/// <summary>
	/// Google Analysticsの課金したものをlogに送る。
	/// </summary>
	/// <param name="_transactionId">Transaction id.</param>
	/// <param name="_itemType">Item type.</param>
	/// <param name="_cost">Cost.</param>
	public void GoogleAnalyticsLogTransaction(string _transactionId, string _itemType, double _cost, string _currencyCode = "JPY")
	{
		if(RootContext.Instance.GoogleAnalystics)
		{
			// Tax and shipping are fixed at zero, so the reported revenue is exactly _cost.
			GoogleAnalyticsV4.instance.LogTransaction(
				new TransactionHitBuilder()
				.SetTransactionID(_transactionId)
				.SetAffiliation(_itemType)
				.SetRevenue(_cost)
				.SetTax(0)
				.SetShipping(0)
				.SetCurrencyCode (_currencyCode));
		}
	}

	/// <summary>
	/// Google AnalysticsのItemのアイテムを送る。
	/// </summary>
	/// <param name="_transactionId">Transaction id.</param>
	/// <param name="_itemType">Item type.</param>
	/// <param name="_cost">Cost.</param>
	public void GoogleAnalyticsLogItem(string _transactionId, string _name, string _itemType, double _cost, string _currencyCode = "JPY")
	{
		if(RootContext.Instance.GoogleAnalystics)
		{
			// Every item is sent with quantity 1 and category "Items". The SKU field carries the
			// item type.
			GoogleAnalyticsV4.instance.LogItem(
				new ItemHitBuilder()
				.SetTransactionID(_transactionId)
				.SetName(_name)
				.SetSKU(_itemType)
				.SetCategory("Items")
				.SetPrice(_cost)
				.SetQuantity(1)
				.SetCurrencyCode (_currencyCode));
		}
	}

	/// <summary>
	/// GoogleAnalyticsにログを送る。
	/// </summary>
	/// <param name="_eventCategory">Event category.</param>
	/// <param name="_action">Action.</param>
	/// <param name="_eventLabel">Event label.</param>
	/// <param name="_eventValue">Event value.</param>
	public void GoogleAnalyticsLogEvent(string _eventCategory,string _action,string _eventLabel,long _eventValue)
	{
		if(RootContext.Instance.GoogleAnalystics)
		{
			GoogleAnalyticsV4.instance.LogEvent (_eventCategory, _action, _eventLabel, _eventValue);
		}
	}

	public enum FabricContentType
	{
		Screen,
		Button
	}

	private Tuple<string,string> GetFabricParameterFromContentType ( FabricContentType _type )
	{
		string fabricType = Enum.GetName (typeof (FabricContentType), _type);
		// For example, Screen gives ("analyticsSendScreen", "Screen"). A value outside the enum
		// makes GetName return null, giving ("analyticsSend", null).
		return Tuple.Create<string,string>("analyticsSend" + fabricType, fabricType);
	}

	/// <summary>
	/// Prestige Fabric Log
	/// </summary>
	public void FabricPrestigeLog()
	{
		// The capacity of 1 matches the single attribute added below.
		Dictionary<string,object> analyticsData = new Dictionary<string, object>(1);
		// The value is read when the log is sent, under the key "current_count".
		analyticsData.Add("current_count",GamePlayContext.Instance.model.preStageCount.Value);

		FabricContentViewLog (FabricContentType.Button, "Prestige",analyticsData);
	}
	
	public void FabricContentViewLog(FabricContentType _contentType, string _contentId, Dictionary<string,object> _customAttributes = null)
	{
		Tuple<string,string> tuple = GetFabricParameterFromContentType ( _contentType );
		Answers.LogContentView(tuple.Item1, tuple.Item2, _contentId, _customAttributes);
	}
}
