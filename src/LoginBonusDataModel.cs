/*
 * Serializable record pairing a login-bonus day number with its diamond amount.
 */
using UnityEngine;
using System;

[Serializable]
public class LoginBonusDataModel
{
	public int day;
    public int diamond;
}
