/*
 * Serializable data for one building type: id, category, size, timing, cost, income, residents,
 * display name and resource levels. Copy builds a new instance from another, and ShallowCopy
 * overwrites this instance's fields in place from another. Both copy every field, so a new field
 * must be added to both.
 */
using UnityEngine;

[System.Serializable]
public class BuildingModel {

	[SerializeField]public int buildingId;
	public int categoryId;
	[SerializeField]public int mass = 1;
	public int time = 999;
	public int cost = 1;
	public int intervalGold;
	[SerializeField]public int residentCount;
	[SerializeField]public string name;
	public int cameraZoomFlag;
	public int reserveDiamondCost;
	public int goldLevel;
	public int foodLevel;
	public int toolLevel;
	public int rareToolLevel;
	public int artistPoints;
	public int informationPoints;
	
	public BuildingModel(){
	}
	/// <summary>
	/// Reads only the argument and ignores the instance it is called on, so any instance can serve
	/// as the receiver. A null argument throws NullReferenceException.
	/// </summary>
	public BuildingModel Copy(BuildingModel _buildingModel){
		return new BuildingModel()
		{
			buildingId 			= _buildingModel.buildingId,
			categoryId			= _buildingModel.categoryId,
			mass				= _buildingModel.mass,
			time				= _buildingModel.time,
			cost				= _buildingModel.cost, 
			intervalGold		= _buildingModel.intervalGold, 
			residentCount		= _buildingModel.residentCount,
			name				= _buildingModel.name,
			cameraZoomFlag		= _buildingModel.cameraZoomFlag,
			reserveDiamondCost	= _buildingModel.reserveDiamondCost,
			goldLevel			= _buildingModel.goldLevel,
			foodLevel			= _buildingModel.foodLevel,
			toolLevel			= _buildingModel.toolLevel,
			rareToolLevel		= _buildingModel.rareToolLevel,
			artistPoints		= _buildingModel.artistPoints,
			informationPoints	= _buildingModel.informationPoints
			};
	}
	/// <summary>
	/// Every field is an int or an immutable string, so after this call the receiver no longer
	/// depends on the source, despite the method's name.
	/// </summary>
	public void ShallowCopy(BuildingModel _buildingModel)
	{
		buildingId 			= _buildingModel.buildingId;
		categoryId			= _buildingModel.categoryId;
		mass				= _buildingModel.mass;
		time				= _buildingModel.time;
		cost				= _buildingModel.cost;
		intervalGold		= _buildingModel.intervalGold;
		residentCount		= _buildingModel.residentCount;
		name				= _buildingModel.name;
		cameraZoomFlag		= _buildingModel.cameraZoomFlag;
		reserveDiamondCost	= _buildingModel.reserveDiamondCost;
		goldLevel			= _buildingModel.goldLevel;
		foodLevel			= _buildingModel.foodLevel;
		toolLevel			= _buildingModel.toolLevel;
		rareToolLevel		= _buildingModel.rareToolLevel;
		artistPoints		= _buildingModel.artistPoints;
		informationPoints	= _buildingModel.informationPoints;
	}

}
