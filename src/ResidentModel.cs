/*
 * Serializable resident settings, with defaults for unlock stage count, first cost, cost
 * efficiency and tax; ShallowCopy overwrites all six fields from another instance.
 */
using UnityEngine;
using System;

[Serializable]
public class ResidentModel
{
    #region main
    [SerializeField]
    public int residentId;
    public double constructEfficiency;
    public int unlockEnabledPreStageCount = 1; //解放するために必要な前の図鑑コンプが必要な段階数
    public int firstCost = 100;
    /// <summary>
    /// The field is a double initialised from a float literal; 1.0f converts exactly to 1.0.
    /// </summary>
    public double additionCostEfficiency = 1.0f;
    public int tax = 10;

    #endregion

    /// <summary>
    /// Copies each field from the argument into this instance; a null argument throws
    /// NullReferenceException on the first read.
    /// </summary>
    public void ShallowCopy(ResidentModel _residentModel)
    {
        residentId = _residentModel.residentId;
        unlockEnabledPreStageCount = _residentModel.unlockEnabledPreStageCount;
        firstCost = _residentModel.firstCost;
        additionCostEfficiency = _residentModel.additionCostEfficiency;
        constructEfficiency = _residentModel.constructEfficiency;
        tax = _residentModel.tax;
    }
}
