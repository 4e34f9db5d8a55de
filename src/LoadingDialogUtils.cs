/// <summary>
/// ロード中ダイアログ。自分のオブジェクト(GamePlay/Loading)を表示・非表示にする。
/// </summary>
public class LoadingDialogUtils : MonoSingleton<LoadingDialogUtils>
{
	/// <summary>
	/// Toggles the whole object, so its children are hidden or shown with it.
	/// </summary>
	public void ActiveLoading(bool _isActive)
	{
		gameObject.SetActive(_isActive);
	}
}
