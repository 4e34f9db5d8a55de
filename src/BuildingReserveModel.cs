/*
 * Pairs a building id with a reserve type; the parameterless constructor leaves both fields at
 * zero.
 */
using UnityEngine;

[System.Serializable]
public class BuildingReserveModel{
	public int buildingId;
	public int reserveType;

public BuildingReserveModel(){
	}
	public BuildingReserveModel(int _buildingId,int _reserveType){
		buildingId = _buildingId;
		reserveType = _reserveType;
	}
}
