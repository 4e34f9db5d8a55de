/*
 * Serializable record pairing a building id with a rate and a pickup type that defaults to 1.
 */
using System;

[Serializable]
public class PolicyBuildingPickupModel
{
	public int buildingId;
	public int rate;
	
	public int buildingPickUpType = 1;
}
