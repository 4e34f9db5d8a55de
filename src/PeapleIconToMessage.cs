/*
 * Serializable pairing of an icon number, defaulting to 1, with a message id.
 */
using UnityEngine;
using System;

[Serializable]
public class PeapleIconToMessage
{
    public int peapleIconNo = 1;
    public string messageId;
}
