using UnityEngine;

/// <summary>
/// チュートリアルのContext。
/// </summary>
public class TutorialContext : BaseContext
{
	public static TutorialContext Instance { get; private set; }

	public TutorialService service;
	public TutorialView view;
}
