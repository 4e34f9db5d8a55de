/*
 * Lists the town's residents in a scrolling menu. Show empties the list, activates the view,
 * builds one item for each resident except the default resident key, and moves the scroll content
 * back to its start. Hide empties the list and deactivates the view, and both the close button and
 * the escape key call it.
 */
using System;

using UnityEngine;

using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;

using LitJson;

public class UiMenuResidentView : BaseView
{
	private Button closeButton;

	private Transform itemsRoot;

	private Vector3 itemsRootInitialPosition;
	
	public override void Init()
	{
		// 住人一覧
		{
			itemsRoot = this.transform.FindChild("Scroll/Items");
			
			// Saved once so that each Show can put the list back at its starting scroll position.
			this.itemsRootInitialPosition = this.itemsRoot.position;
		}
		
		// 閉じるボタン
		{
			closeButton = this.transform.FindChild("CloseButton").GetComponent<Button>();
			closeButton.onClick.AddListener(() => {
				this.Hide();
			});
	
			this.UpdateAsObservable().Subscribe(_ =>
			{
				if(Input.GetKey(KeyCode.Escape))
				{
					this.Hide();
				}
			}).AddTo(this);
		}
	}
	
	public void Show()
	{		
		RootContext.Instance.view.SetEscapeEvent(() => this.Hide());

		SoundManager.Instance.PlaySE("SE_Yes");
		
		ClearResident();
		
		this.gameObject.SetActive(true);
		
		this.ListResident();

		this.itemsRoot.position = this.itemsRootInitialPosition;
	}
	
	/// <summary>
	/// With _isHideAll true, only the list is cleared and the view hidden; the escape handler is
	/// left as it is and no sound plays.
	/// </summary>
	public void Hide( bool _isHideAll = false)
	{
		if(!_isHideAll)
		{
			RootContext.Instance.view.ClearEscapeEvent();

			SoundManager.Instance.PlaySE("SE_No");
		}
		
		ClearResident();
		
		this.gameObject.SetActive(false);
	}
	
	private void ListResident()
	{
		Transform itemsRoot = this.transform.FindChild("Scroll/Items");

		GamePlayModel model = GamePlayContext.Instance.model;
		
		foreach(int residentId in model.resident.Keys)
		{
			// 市長
			if( residentId == GameConst.DefaultResidentKey )
			{
				continue;
			}

			// 住人
			ResidentUtility.CreateResidentMenuItem(residentId, itemsRoot);
		}
	}
	
	private void ClearResident()
	{
		Transform itemsRoot = this.transform.FindChild("Scroll/Items");
		
		// The child count is read once before the loop. Unity destroys the objects at the end of
		// the frame, so the indices stay valid while the loop runs.
		for(int cnt = itemsRoot.childCount, i = 0; i < cnt; ++i)
		{
			UnityEngine.Object.DestroyObject(itemsRoot.GetChild(i).gameObject);
		}
	}
}
