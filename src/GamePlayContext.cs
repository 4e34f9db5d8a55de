using System;
using UnityEngine;
using Framework;

/// <summary>
/// ゲームプレイのContext。
/// </summary>
public class GamePlayContext : BaseContext
{
	public static GamePlayContext Instance { get; private set; }

	public GamePlayModel model;
	public GamePlayView view;
	public UiView uiView;
	public GamePlayService service;
	public GamePlayCommand command;
	public PurchaseService purchaseService;

	public event EventHandler updateHandler;

	protected override void Init()
	{
		Instance = this;
	}
}
