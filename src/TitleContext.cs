/*
 * Title scene context: Init records the instance, creates the service and command, and finds
 * TitleView among its children; StartCommand runs the base step and then the title command.
 */
using UnityEngine;

/// <summary>
/// タイトルのContext。
/// </summary>
public class TitleContext : BaseContext
{
	public static TitleContext Instance { get; private set; }

	public TitleService service;
	public TitleView view;
	public TitleCommand command;

	protected override void Init()
	{
		Instance = this;
		service = new TitleService();
		command = new TitleCommand();
		view = transform.FindChild("TitleView").GetComponent<TitleView>();
	}

	protected override void StartCommand()
	{
		base.StartCommand();
		command.Excute();
	}
}
