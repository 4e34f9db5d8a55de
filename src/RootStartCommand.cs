using UnityEngine;

/// <summary>
/// RootのStartの処理。
/// </summary>
public class RootStartCommand {

	/// <summary>
	/// 実行
	/// </summary>
	public void Excute ()
	{
		RootContext.Instance.commonModel.ResetMasterModel ();
	}
}
