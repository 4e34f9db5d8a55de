/// <summary>
/// ロード中ダイアログ。
/// </summary>
public class LoadingDialogUtils : MonoSingleton<LoadingDialogUtils>
{
	public void ActiveLoading(bool _isActive)
	{
	}
}
