/*
 * Builds one row of the resident menu from a Resources prefab, puts it under the given parent, and
 * fills its Name, Icon and Count children from the resident id.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 住民メニューの項目のユーティリティ。
/// </summary>
public static class ResidentUtility
{
	/// <summary>
	/// 住民の項目(名前、アイコン、人数)をプレハブから作る
	/// </summary>
	public static void CreateResidentMenuItem(int _residentId, Transform _parent)
	{
		var prefab = Resources.Load("Menu/Resident/ResidentItem") as GameObject;
		var item = Object.Instantiate(prefab).transform;
		// Passing false keeps the prefab's local layout instead of its world position.
		item.SetParent(_parent, false);

		LabelUtils.LabelFormat(item.FindChild("Name").GetComponent<Text>(), "Resident_Name" + _residentId);
		item.FindChild("Icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("Menu/Resident/Resident_" + _residentId);
		// An id with no entry in the model dictionary throws KeyNotFoundException; "#,0" shows
		// 12345 as 12,345.
		item.FindChild("Count").GetComponent<Text>().text = GamePlayContext.Instance.model.resident[_residentId].count.ToString("#,0");
	}
}
