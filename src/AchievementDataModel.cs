/*
 * Holds one achievement's id, two language ids, its goal count and diamond payment.
 */
using UnityEngine;

[System.Serializable]
public class AchievementDataModel {

	public 	string 	id;
	public 	string 	titleLanguageId;
	public 	string 	conditionLanguageId;
	public 	long goalCount;
	public	int paymentDiamond;
}
