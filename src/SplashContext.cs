/*
 * Splash scene context: Init records the instance, creates the service and command, and finds
 * SplashView among its children; StartCommand runs the base step and then the splash command.
 */
using UnityEngine;

/// <summary>
/// スプラッシュのContext。
/// </summary>
public class SplashContext : BaseContext
{
	public static SplashContext Instance { get; private set; }

	public SplashService service;
	public SplashView view;
	public SplashCommand command;

	protected override void Init()
	{
		Instance = this;
		service = new SplashService();
		command = new SplashCommand();
		view = transform.FindChild("SplashView").GetComponent<SplashView>();
	}

	protected override void StartCommand()
	{
		base.StartCommand();
		command.Excute();
	}
}
