/*
 * Serializable policy record holding an id, two message ids, four long state values and defaulted
 * building pick-up settings.
 */
using System;

[Serializable]
public class PolicyModel
{
	public int policyId;
	public string titleMessageId;
	public string detailMessageId;
	public long stateResident;
	public long stateTapCount;
	public long stateDiamond;
	public long statePrestigeCount;
	
	// 「1：建造物を拾う、2：シールを奪う」
	public int buildingPickUpType = 1;
	
	// 建造物抽選先の建造物に対する集約率（パーセント）
	public int concentrateRate = 70;
}
