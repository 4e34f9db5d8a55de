/*
 * Serializable record of one building composition: up to five element building ids, the resulting
 * composite building id, an order and a composite type.
 */
using UnityEngine;

[System.Serializable]
public class BuildingCompositeModel {

	public int buildingId;
	//n_ 単体合成、複数合成で利用。
	public int elementBuildingId_1;
	public int elementBuildingId_2;
	//n_ 複数合成で利用。
	public int elementBuildingId_3;
	public int elementBuildingId_4;
	public int elementBuildingId_5;
	public int compositeBuildingId;
	public int compositeOrder;
	//n_ 1:単体合成　2:複数合成　3:吸収合成
	public int compositeType = (int)BuildingCompositeRotation.Single;

}
