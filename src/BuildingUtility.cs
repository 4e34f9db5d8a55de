/*
 * Decides whether a just-completed building merges with the buildings around it and, if it does,
 * carries out the merge. Each check expands the building's composite rules into lists of element
 * ids with GetCompositeBuildingIdList. It then matches those ids against buildings looked up in
 * the building manager's dictionary, which is keyed by under-grid index. On a match, the
 * participants are removed through DestoryBuilding, their grids are released or repointed, and the
 * building manager is asked to create the result at a chosen grid. CheckCompositeBuilding switches
 * taps off and tries the multi, absorbed and single rule families in that order.
 * CheckCompositeToFinalBuilding turns taps back on only when no merge happened.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BuildingUtility : MonoBehaviour
{
	/// <summary>
	/// 合成建築チェック.
	/// </summary>
	/// <returns><c>true</c>, if composite building was checked, <c>false</c> otherwise.</returns>
	/// <param name="_building">Building.</param>
	public static bool CheckCompositeBuilding (BuildingHandler _building)
	{
		// Stays false unless a check succeeds; each branch returns as soon as its check succeeds,
		// so one call performs at most one merge.
		bool _isComposite = false;

		// タップ切り替え
		GamePlayContext.Instance.view.SetTapSwitch (TapState.TapOff);

		// 合成建築チェック不要
		if (!_building.IsCompositeType()||!_building.IsConstructComplete()) {
			return false;
		}

		/* 合成建築：周り４パターン */
		if(_building.IsMultiCompositeType()){
			// A building of several composite types falls through to the next family when this
			// check fails.
			if ((_isComposite = CheckCompositeAroundBuilding (_building))) {
				return _isComposite;
			}
		}

		/* 吸収合成建築：触られる側 */
		if(_building.IsAbsorbeCompositeType()){
			if ((_isComposite = CheckAbsorbedByTheFour (_building))) {
				return _isComposite;
			}
		}

		/* 吸収合成建築：新規または移動時 */
		if(_building.IsSingleCompositeType()){
			if ((_isComposite = CheckCompositeNearBuilding (_building))) {
				return _isComposite;
			}

		}

		return _isComposite;

	}

	/// <summary>
	/// 周り建物を使って合成
	/// </summary>
	/// <returns><c>true</c>, if composite around building was checked, <c>false</c> otherwise.</returns>
	/// <param name="_building">Building.</param>
	private static bool CheckCompositeAroundBuilding(BuildingHandler _building){

		// 合成構成要素の数
		int _compositionCount = _building.GetBuildingParams ().buildingMultiCompositeInfo.Count;
		// Each direction maps to the cells that must all hold matching single-cell buildings for
		// that direction's pattern.
		Dictionary<BuildingDirection, List<GridHandler>> _aroundGrids = _building.GetAroundGrids ();
		// 位置総数
		int _positionCount = EnumUtils.GetEnumLength<BuildingDirection> ();
		bool _compositeCheckd = true;
		List<BuildingHandler> _roundBuildings = new List<BuildingHandler> ();
		int _newCompositeBuildingId = 0;
		Vector2 _compositeUnderGridIndexNo = Vector2.zero;

		for (int i = 0; i < _positionCount; i++) {

			// pattern
			BuildingDirection _direction = (BuildingDirection)i;
			// 位置ごとグリッド
			List<GridHandler> _targetGrids = _aroundGrids [_direction];

			// 4方向によって5*2(10)大きさのグリッドが異なるため、方向の合成の起点を計算する(右下は起点)
			_compositeUnderGridIndexNo = GridUtility.GetMultiCompositeUnderPoint ( GamePlayContext.Instance.view.gridManager.GetGridDictionary () [_building.GetUnderGridIndexNo()], _direction, (_building.GetBuildingParams ().buildingModel.mass + 1));

			// 周りの建物を確認
			for (int j = 0; j < _compositionCount; j++) {

				// 合成情報
				List<int> _composeIds = GetCompositeBuildingIdList (_building.GetBuildingParams ().buildingMultiCompositeInfo [j]);
				// Overwritten for every rule tried, but it is only used after the loops break on
				// success, so it then holds the matching rule's result id.
				_newCompositeBuildingId = _building.GetBuildingParams ().buildingMultiCompositeInfo [j].compositeBuildingId;
				// 条件を満たすのか
				_compositeCheckd = true;
				// Drops the buildings collected by a previously failed rule, so only the matching
				// set is later destroyed.
				_roundBuildings.Clear ();

				// Every cell of the direction must hold a building; the first empty or
				// non-matching cell rejects this rule for this direction.
				for (int k = 0; k < _targetGrids.Count; k++) {
					
					// 建物を持っているマス
					if (!GamePlayContext.Instance.view.buildingManager.GetBuildingListDic().ContainsKey(_targetGrids [k].GetUnderGridIndexNo ())) {
						
						// buildingがありません：マスにBuildingが建っていない場合
						_compositeCheckd = false;
						break;
					} else {
					
						// 建物
						BuildingHandler _roundBuilding = GamePlayContext.Instance.view.buildingManager.GetBuildingListDic () [_targetGrids [k].GetUnderGridIndexNo ()];
						// Added before the id filter is applied; a rejected building stays in the
						// list only until the next rule clears it.
						_roundBuildings.Add (_roundBuilding);

						// 合成情報
						if (_roundBuilding.GetBuildingParams ().buildingModel.mass == 1 && _composeIds.Contains(_roundBuilding.GetBuildingParams ().buildingModel.buildingId)) {
							// One id is removed per matched building, so repeated ids need that
							// many distinct buildings: ids [5,5,7] need two buildings with id 5
							// and one with id 7.
							_composeIds.Remove (_roundBuilding.GetBuildingParams ().buildingModel.buildingId);
						} else {
							
							// フィルターに合わないbuildingがあります：マスにBuildingの大きさ>1、またはbuildingIDを持っていない場 
							_compositeCheckd =false;
							break;
						}

					}

				}

				// Leaving both loops here keeps _compositeUnderGridIndexNo and _roundBuildings at
				// the values of the successful direction and rule.
				if (_compositeCheckd) {
					break;
				}

			}

			if (_compositeCheckd) {
				break;
			}
		}

		// 合成条件が満たされています
		if (_compositeCheckd) {

			GamePlayContext.Instance.view.SetTapSwitch (TapState.TapOff);

			// 新しく建物の出現位置グリッドを更新
			UpdateUnderGridIndexToMultiComposite (_compositeUnderGridIndexNo ,_building, _roundBuildings);
					
			// タップした建物、周りの建物を削除
			DestoryBuilding (_building);

			// Every consumed neighbour is removed, along with the tapped building above, before
			// the composite is created on the computed origin grid.
			for (int l = 0; l < _roundBuildings.Count; l++) {

				DestoryBuilding (_roundBuildings [l]);

			}

			// 新しい合成建物を作る
			GamePlayContext.Instance.view.buildingManager.CompositeBuilding (_newCompositeBuildingId ,GridUtility.GetGridByIndexNo (_compositeUnderGridIndexNo));
		}

		// The list is local, so this clearing only affects it and not the buildings already handed
		// to DestoryBuilding.
		_roundBuildings.Clear ();
		_roundBuildings = null;

		return _compositeCheckd;
	}

	/// <summary>
	/// 周り建物を使って合成後、新しく出てきた建物が出現する位置グリッドを更新
	/// </summary>
	/// <param name="_underGridIndexNo">削除されるグリッドのindexNo.</param>
	/// <param name="_building">Building.</param>
	/// <param name="_roundBuildings">Round buildings.</param>
	private static void UpdateUnderGridIndexToMultiComposite(Vector2 _underGridIndexNo ,BuildingHandler _building, List<BuildingHandler> _roundBuildings ){
		
		// Repoints the tapped building's grid at the composite's origin cell; the loop below does
		// the same for each consumed neighbour, so all merged cells refer to one origin.
		GridUtility.GetGridByIndexNo (_building.GetUnderGridIndexNo()).SetUnderGridIndexNo (_underGridIndexNo);

		for (int i = 0; i < _roundBuildings.Count; i++) {

			GridUtility.GetGridByIndexNo (_roundBuildings[i].GetUnderGridIndexNo()).SetUnderGridIndexNo (_underGridIndexNo);

		}

	}

	/// <summary>
	/// 隣り合う建物をとる建物 - 吸収合成近接建物
	/// </summary>
	/// <returns><c>true</c>, if composite near building was checked, <c>false</c> otherwise.</returns>
	/// <param name="_building">Building.</param>
	private static bool CheckCompositeNearBuilding(BuildingHandler _building){

		// Each single-composite rule is matched only on its elementBuildingId_1; the other element
		// slots are not consulted here.
		int _compositeConditionCount = _building.GetBuildingParams ().buildingSingleCompositeInfo.Count;

		// Neighbour cells as under-grid indices, compared directly against each building's
		// under-grid index below.
		List<Vector2> _nearBuilding = _building.GetNearGridsIndexNo ();
		int _nearBuildingCount = _nearBuilding.Count;

		// 合成条件を満たしているかどうか
		bool _compositeCheckd = false;

		// 合成条件ごと(複数条件がありえる)
		for (int i = 0; i < _compositeConditionCount; i++) {

			// 近接の建物を確認
			for (int j = 0; j < _nearBuildingCount; j++) {

				// Linear scan of the building list; FirstOrDefault yields null when no building
				// has its origin on that cell.
				var _roundBuilding =
					GamePlayContext.Instance.view.GetBuildingList()
						.Where ((x) => x.GetUnderGridIndexNo () == _nearBuilding [j])
						.FirstOrDefault ();
				
				// The neighbour must exist, be complete, and carry the rule's first element id;
				// the first such pair in rule-then-cell order wins.
				if (_roundBuilding != null && _roundBuilding.GetBuildingParams ().buildingState == BuildingState.BuildingComplete && _roundBuilding.GetBuildingParams().buildingModel.buildingId == _building.GetBuildingParams().buildingSingleCompositeInfo[i].elementBuildingId_1) {

					GamePlayContext.Instance.view.SetTapSwitch (TapState.TapOff);
					int _compositeBuildingId = _building.GetBuildingParams ().buildingSingleCompositeInfo [i].compositeBuildingId;
					// The composite appears on whichever building is nearer the map centre, with a
					// tie going to the tapped building; the other building's grid is then
					// released.
					BuildingHandler _buildingCompositePoint = GetBuildingCompositionPoint (_building, _roundBuilding);
				
					// 近接配置
					if (_buildingCompositePoint == _building) {

						// タップされた建物を近接した時
						GridUtility.ReleaseGrid (_roundBuilding.GetUnderGridIndexNo ());

					} else {

						// 近接した建物をタップした場合
						GridUtility.ReleaseGrid (_building.GetUnderGridIndexNo ());

					}

					// タップした建物を削除 
					DestoryBuilding (_building);

					// 触られた建物を削除 
					DestoryBuilding (_roundBuilding);

					// 新しい合成建物を作る
					GamePlayContext.Instance.view.buildingManager.CompositeBuilding(_compositeBuildingId ,GridUtility.GetGridByIndexNo (_buildingCompositePoint.GetUnderGridIndexNo()));

					// Returns right after the first merge, so no later rule or neighbour is
					// examined.
					return true;

				}

			}

		}

		_nearBuilding.Clear ();
		_nearBuilding = null;
		// Reached only when no rule found a matching neighbour, so this is always false.
		return _compositeCheckd;

	}

	/// <summary>
	/// 吸収合成
	/// </summary>
	private static bool CheckAbsorbedByTheFour (BuildingHandler _building){

		// 建物のマス数
		int _mass = _building.GetBuildingParams ().buildingModel.mass;
		// 合成構成要素の数
		int _compositionCount = _building.GetBuildingParams ().buildingAbsorbedInfo.Count;
		// Candidate cells around the building used for absorption matching.
		List<Vector2> _aroundGridsIndexNo = _building.GetAroundGridIndexNoForAbsorbed ();
		// 位置総数
		int _positionCount = _aroundGridsIndexNo.Count;
		// 周りの建物リスト
		List<BuildingHandler> _roundBuildings = new List<BuildingHandler> ();
		int _newCompositeBuildingId = 0;
		// 合成が成功したかどうか
		bool _compositeCheckd =false;
		Vector2 _compositeUnderGridIndexNo = Vector2.zero;

		// 合成条件ごと
		for (int i = 0; i < _compositionCount; i++) {

			// A fresh id list per rule; each matched partner removes one id, and the rule succeeds
			// once the list is empty.
			List<int> _abosrbedIdList = GetCompositeBuildingIdList (_building.GetBuildingParams ().buildingAbsorbedInfo [i]);
			_newCompositeBuildingId = _building.GetBuildingParams ().buildingAbsorbedInfo [i].compositeBuildingId;
			_roundBuildings.Clear ();

			for (int j = 0; j < _positionCount; j++) {

				// 吸収合成：相手が大きい建物の場合、左下のグリッドで検索する
				Vector2 _targetIndexNo ;
				// A single-cell absorber maps each touching cell through its grid to the owner's
				// under-grid index, so a large neighbour is found by its origin key even when the
				// touching cell is not its origin.
				if (_mass == 1) {					
					_targetIndexNo = GamePlayContext.Instance.view.gridManager.GetGridDictionary()[_aroundGridsIndexNo[j]].GetUnderGridIndexNo();
				} else {					
					// A large absorber uses the cells as they are and, below, accepts only
					// single-cell partners.
					_targetIndexNo = _aroundGridsIndexNo [j];
				}

				// 建物とれる点がない場合
				if (!GamePlayContext.Instance.view.buildingManager.GetBuildingListDic().ContainsKey(_targetIndexNo)) {
					// Empty cells are skipped rather than rejecting the rule, unlike the pattern
					// check, so partners may sit on any of the surrounding cells.
					continue;
				}

				// 建物情報
				BuildingHandler _roundBuilding = GamePlayContext.Instance.view.buildingManager.GetBuildingListDic () [_targetIndexNo];

				// 吸収の相手が大きい建物の場合
				if (_mass == 1) {

					// 但し配置できる建物ではない場合
					if (_roundBuilding.GetBuildingParams().buildingModel.mass > 1 && _abosrbedIdList.Contains(_roundBuilding.GetBuildingParams ().buildingModel.buildingId)) {

						// A small building absorbed into a large one puts the composite at the
						// large neighbour's origin.
						_compositeUnderGridIndexNo = _roundBuilding.GetUnderGridIndexNo ();
						_roundBuildings.Add (_roundBuilding);
						_abosrbedIdList.Remove (_roundBuilding.GetBuildingParams ().buildingModel.buildingId);

					}

				} else {
					if (_roundBuilding.GetBuildingParams().buildingModel.mass == 1 && _abosrbedIdList.Contains(_roundBuilding.GetBuildingParams ().buildingModel.buildingId)) {

						// A large absorber keeps the composite at its own origin.
						_compositeUnderGridIndexNo = _building.GetUnderGridIndexNo ();
						_roundBuildings.Add (_roundBuilding);
						_abosrbedIdList.Remove (_roundBuilding.GetBuildingParams ().buildingModel.buildingId);
					}
				}

				// 合成可能
				if (_abosrbedIdList.Count <= 0) {
					
					// 合成できました
					_compositeCheckd = true;
					break;
				}
					
			}

			// 合成条件が満たされています
			if (_compositeCheckd) {
				break;
			}

		}

		// 合成条件が満たされています
		if (_compositeCheckd) {

			GamePlayContext.Instance.view.SetTapSwitch (TapState.TapOff);

			// 1マスの建物の場合
			if (_mass == 1) {
				// For a single-cell absorber only its own cell is released, since the composite
				// takes the large neighbour's place; for a large absorber each small partner's
				// cell is released in the loop below instead.
				GridUtility.ReleaseGrid (_building.GetUnderGridIndexNo ());
			}

			// タップした建物を削除 
			DestoryBuilding (_building);

			for (int k = 0; k < _roundBuildings.Count; k++) {

				// ２階建以上の建物の場合
				if (_mass > 1) {					
					GridUtility.ReleaseGrid (_roundBuildings [k].GetUnderGridIndexNo ());
				}

				// 触られた建物を削除
				DestoryBuilding (_roundBuildings [k]);

			}

			// 新しい合成建物を作る
			GamePlayContext.Instance.view.buildingManager.CompositeBuilding(_newCompositeBuildingId ,GridUtility.GetGridByIndexNo (_compositeUnderGridIndexNo));
		}

		_roundBuildings.Clear ();
		_roundBuildings = null;
		_aroundGridsIndexNo.Clear ();
		_aroundGridsIndexNo = null;
		return _compositeCheckd;
	}

	/// <summary>
	/// 合成ID候補を取得
	/// </summary>
	/// <param name="_model">Model.</param>
	private static List<int> GetCompositeBuildingIdList(BuildingCompositeModel _model){

		// Collects the non-zero element ids in slot order, with zero marking an unused slot; for
		// example slots (3,3,0,8,0) give [3,3,8].
		List<int> _resultList = new List<int>();

		if (_model.elementBuildingId_1!=0) {
			_resultList.Add (_model.elementBuildingId_1);
		}
		if (_model.elementBuildingId_2!=0) {
			_resultList.Add (_model.elementBuildingId_2);
		}
		if (_model.elementBuildingId_3!=0) {
			_resultList.Add (_model.elementBuildingId_3);
		}
		if (_model.elementBuildingId_4!=0) {
			_resultList.Add (_model.elementBuildingId_4);
		}
		if (_model.elementBuildingId_5!=0) {
			_resultList.Add (_model.elementBuildingId_5);
		}

		return _resultList;
	}
	/// <summary>
	/// 合成配置
	/// </summary>
	/// <returns>The building composition point.</returns>
	/// <param name="_building">Building.</param>
	/// <param name="_nearBuilding">Near building.</param>
	public static BuildingHandler GetBuildingCompositionPoint (BuildingHandler _building ,BuildingHandler _nearBuilding){

		// 中心点との距離：building位置 <= near位置の場合、building位置に合成
		float _distanceForBuilding = Vector2.Distance(_building.GetUnderGridPosition(), GridManager.centerGridPosition);
		float _distanceForNear = Vector2.Distance(_nearBuilding.GetUnderGridPosition(), GridManager.centerGridPosition);

		// Distances are measured from each building's under-grid position, and ties resolve to
		// _building.
		BuildingHandler _resultBuilding = (_distanceForBuilding <= _distanceForNear) ? _building : _nearBuilding;

		return _resultBuilding;

	}

	/// <summary>
	/// 建物削除
	/// </summary>
	/// <param name="_targetBuilding">Target building.</param>
	/// <param name="_callback">Callback.</param>
	public static void DestoryBuilding (BuildingHandler _targetBuilding ,System.Action _callback = null) {
		
		// 残り建物数を削除した分戻す
		GamePlayContext.Instance.view.buildingManager.CountupUsedMass(-_targetBuilding.GetBuildingParams().buildingModel.mass);
		// The mass is returned first, then the building is removed from both the list and the
		// dictionary before the close animation starts, so later checks no longer find it; the
		// callback is passed to the animation.
		GamePlayContext.Instance.view.GetBuildingList().Remove (_targetBuilding);
		GamePlayContext.Instance.view.buildingManager.GetBuildingListDic().Remove (_targetBuilding.GetUnderGridIndexNo());
		_targetBuilding.PlayCloseAnimation (_callback);

	}	

	/// <summary>
	/// 建物を全部けす、再構築
	/// </summary>
	public static void ResetBuildings(){

		// The parent's parent is captured before the building root is destroyed, so the
		// replacement "_Building" object can be attached in the same place.
		Transform _buildingParentTransform = GamePlayContext.Instance.view.buildingManager.building_parent.parent;

		// Unity's Destroy is deferred to the end of the frame; the new root is assigned
		// immediately, so new buildings go under it.
		Destroy(GamePlayContext.Instance.view.buildingManager.building_parent.gameObject);
		GameObject _buildings = new GameObject ();
		_buildings.transform.name = "_Building";
		_buildings.transform.SetParent (_buildingParentTransform,false);
		GamePlayContext.Instance.view.buildingManager.building_parent = _buildings.transform;
		// 情報削除
		GamePlayContext.Instance.view.buildingManager.ClearBuildingInfo();
		// 建物マス数を０にします
		GamePlayContext.Instance.view.buildingManager.ResetUsedMassCount ();

	}

	/// <summary>
	/// ビルディングズーム情報取得
	/// </summary>
	/// <returns>The last building zoom flag.</returns>
	public static int GetLastBuildingZoomFlag()
	{
		// When there is no last building the result is 0.
		BuildingHandler _building = GamePlayContext.Instance.view.buildingManager.GetLastBuilding ();

		if (_building == null) 
		{
			return 0;
		}

		return _building.GetBuildingParams().buildingModel.cameraZoomFlag;

	}

	/// <summary>
	/// 初で建物を置く場合、True
	/// </summary>
	/// <returns><c>true</c>, if first buidling of kind was ised, <c>false</c> otherwise.</returns>
	/// <param name="_buildingId">Building id.</param>
	public static bool IsFirstBuidlingOfKind(int _buildingId)
	{
		// Counts model entries with this id, so both 0 and 1 count as first of their kind.
		int _count = GamePlayContext.Instance.model.buildings.Where ((x) => x.buildingId == _buildingId).Count();

		// 合成で1個になった場合、初に位置なので
		return _count <= 1;
	}

	// [！]注 - methodは最終ビルディングを置いてから、gamestateはTapOff　状態になります。
	public static bool CheckCompositeToFinalBuilding()
	{
		// Only the last building in the list is checked, and it must be complete.
		BuildingHandler _building = GamePlayContext.Instance.view.GetBuildingList().LastOrDefault ();

		if (_building == null || _building.GetBuildingParams ().buildingState != BuildingState.BuildingComplete) 
		{
			return false;
		}

		// 合成の場合、戻って、True
		if (CheckCompositeBuilding(_building))
		{
			// GamePlayView.isTapOnになるまで合成完了に戻れない。
			return true;
		}

		// 戻す
		GamePlayContext.Instance.view.SetTapSwitch (TapState.TapOn);
		// Taps come back on only when no merge happened; after a merge they stay off until other
		// code turns them on.
		return false;
	}

}
