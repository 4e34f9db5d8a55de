using UnityEngine;

[System.Serializable]
public class ChargeModel {

	public string productId;
	//n_ 課金アイテムの種別
	// 0 :通常課金アイテム　1:パッケージ課金アイテム2:サブスクリプション
	public int type;
	public int cost;

}
