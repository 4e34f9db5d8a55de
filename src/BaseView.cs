using UnityEngine;

public class BaseView : ApplicationUtils
{
	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		Init();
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
	public virtual void Init()
	{
		
	}
	
	/// <summary>
	/// 破棄通達処理
	/// </summary>
	public virtual void NotifyDestroy()
	{
		
	}

	/// <summary>
	/// ゲーム終了
	/// </summary>
	protected void QuitGame()
	{
		Application.Quit ();
	}
}
