/*
 * Bundles one building's model, three lists of composite models, its state, tap count and
 * under-grid index into one serializable record.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BuildingParameter {

	public BuildingModel buildingModel;
	public List<BuildingCompositeModel> buildingSingleCompositeInfo;
	public List<BuildingCompositeModel> buildingMultiCompositeInfo;
	public List<BuildingCompositeModel> buildingAbsorbedInfo;
	public BuildingState	buildingState;
	public int tapCount;

	public Vector2 underGridIndexNo = Vector2.zero;//n_  建物予約状態を表現
}
