/*
 * Serializable mapping from a building id to message ids and an icon number.
 */
using UnityEngine;
using System;

[Serializable]
public class PeapleIconToBuilding
{
    public int buildingId;
    public string messageId;
    public int peapleIconNo = 1;
    public string newBuildingMessageId;
}
