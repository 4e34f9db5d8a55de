/*
 * Serializable record grouping a list of long values under one policy id.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ReserveResident
{
	public int policyId;
	public List<long> reserveResidentList = new List<long>();
}
