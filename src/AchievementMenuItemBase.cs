/*
 * Holds the shared state of an achievement row: the entry list, score, status index and callback
 * given by Setup, plus icon, title and condition widgets found by path in Init. Awake runs Init,
 * so Setup must come after Awake; Setup then sets the icon and redraws the texts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementMenuItemBase : MonoBehaviour
{
    protected List<AchievementDataModel> achievementDataList;
    protected long currentScore;
    protected int currentStatus;

    protected Image icon;
    protected Text title;
    protected Text condition;
    protected System.Action incrementIndexCallback;

    public virtual void Awake()
    {
        Init ();
    }

    protected virtual void Init()
    {
        icon = transform.FindChild ("Icon").GetComponent<Image>();
        title = transform.FindChild ("Title").GetComponent<Text>();
        condition = transform.FindChild ("Condition").GetComponent<Text>();
    }

    public virtual void Setup(List<AchievementDataModel> _list, long _score, int _currentStatus, Sprite _iconSprite, System.Action _incrementIndexCallback)
    {
        achievementDataList = _list;
        currentScore = _score;
        currentStatus = _currentStatus;
        incrementIndexCallback = _incrementIndexCallback;
        InitializeView(_iconSprite);
    }

    protected virtual void InitializeView(Sprite _iconSprite)
    {
        icon.sprite = _iconSprite;
        UpdateView ();
    }

    public virtual void UpdateView()
    {
        // Past the end, the last entry's texts are shown, e.g. 3 entries and status 3 use index 2.
        var index = achievementDataList.Count <= currentStatus ? achievementDataList.Count - 1 : currentStatus;
        var achievementData = achievementDataList [index];
        title.text = LabelUtils.GetLocalTextSet(achievementData.titleLanguageId).text;
        condition.text = LabelUtils.GetLocalTextSet(achievementData.conditionLanguageId).text;
    }
}
