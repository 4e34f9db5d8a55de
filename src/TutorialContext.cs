/*
 * Tutorial scene context: Init records the instance, looks up the Main Camera child, creates the
 * service and command, and finds TutorialView; StartCommand runs the base step and then the
 * tutorial command.
 */
using UnityEngine;

/// <summary>
/// チュートリアルのContext。
/// </summary>
public class TutorialContext : BaseContext
{
	public static TutorialContext Instance { get; private set; }

	public TutorialService service;
	public TutorialView view;
	public TutorialCommand command;

	protected override void Init()
	{
		Instance = this;
		// CameraControllerは親(シーンのルート)からマップを探すので、カメラはルートの下に置く
		transform.FindChild("Main Camera").GetComponent<Camera>();
		service = new TutorialService();
		command = new TutorialCommand();
		view = transform.FindChild("TutorialView").GetComponent<TutorialView>();
	}

	protected override void StartCommand()
	{
		base.StartCommand();
		command.Excute();
	}
}
