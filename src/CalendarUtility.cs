// CalendarUtility
// 캘린더 관련 유틸성 함수를 정의합니다.


using UnityEngine;

public class CalendarUtility  {
	// 지금시점 기준으로 건설/건설중인 건물에 대한 찌꺼기(asset)를 로드.
    public static GameObject LoadBuildingContent(BuildingObject _building, bool _isCompleteConstructing, Transform _parent )
    {	
        // Asset 로드만 함. 안 보이는 상태로 배치.
        BuildingHandler _srcBuilding =  GamePlayContext.Instance.view.buildingManager.CreateNewBuilding(_building.buildingId, _parent);
        // Returns null when the building manager produced no building for this id.
        if( _srcBuilding == null )
            return null;

        Transform _buildingTransform = _srcBuilding.transform;
        // 캔버스 위에 찍어내기 때문에... 레이어를 맞춰주어야함.
        LayerUtils.SetLayerRecursively(_srcBuilding.gameObject, LayerMask.NameToLayer("UI"));

        if (_parent != null)
        {
            _buildingTransform.SetParent(_parent);
        }
        
        //건물의 사이즈가 바뀌는 shape의 경우, 사이즈에 따른 스케일링...
        
        _buildingTransform.localScale = new Vector3(50f * (1f - (_building.mass - 1 ) * 0.25f ), 50f * (1f - (_building.mass - 1 ) * 0.25f ), 1);

        // The gauge and grass children are looked up by name and switched off for the calendar
        // copy.
        _buildingTransform.FindChild("Gauge").gameObject.SetActive(false);
        _buildingTransform.FindChild("Grass").gameObject.SetActive(false);
        
        // The content is placed invisible; ShowBuildingContent turns it back on.
        HideBuildingContent(_srcBuilding.gameObject );
        
        // Scale is 50 × (1 − (mass − 1) × 0.25): mass 1 gives 50, mass 2 gives 37.5, mass 3 gives
        // 25. Heavier buildings are also shifted down by that same amount.
        if (_building.mass > 1)
        {
            _srcBuilding.transform.localPosition = new Vector3(0, -50f * (1f - (_building.mass - 1) * 0.25f), 0);
        }
        else
        {
            _buildingTransform.localPosition = Vector3.zero; 
        }
       
        return _srcBuilding.gameObject;
    } 	

    /// <summary>
    /// These thin wrappers just forward to the item's own show/hide.
    /// </summary>
    public static void HideContent(TapItem _item) {
        _item.HideContent();
    }

    public static void ShowContent(TapItem _item) {
        _item.ShowContent();
    }

    // Building 관련...
    public static void HideBuildingContent(GameObject _content)
    {
        // Null content is ignored, as are missing Grass or Building children.
        if (_content == null )
            return;

        Transform _grassTransform = _content.transform.FindChild("Grass");
        if (_grassTransform != null)
        {
            _grassTransform.gameObject.SetActive(false);
        }

        Transform _buildingTransform = _content.transform.FindChild("Building");
        if (_buildingTransform != null)
        {
            _buildingTransform.gameObject.SetActive(false);
        }
    }

    public static void ShowSecretContent(GameObject _content)
    {
        if (_content == null )
            return;

        // Only activates a child named CalendarBuildingSecret, if there is one.
        Transform _secret = _content.transform.FindChild("CalendarBuildingSecret");
        if(_secret != null )
        {
            _secret.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Reverses HideBuildingContent and also activates every child under Building_1.
    /// </summary>
    public static void ShowBuildingContent(GameObject _content)
    {
        if (_content == null)
            return;

        Transform _grassTransform = _content.transform.FindChild("Grass");
        _grassTransform.gameObject.SetActive(true);

        Transform _buildingTransform = _content.transform.FindChild("Building");
        if (_buildingTransform != null)
        {
            _buildingTransform.gameObject.SetActive(true);
            var _building1 = _buildingTransform.FindChild( "Building_1" );
            for (int _i = 0; _i < _building1.childCount; _i++)
            {
                _building1.GetChild(_i).gameObject.SetActive(true);
            }
        }
    }

    // 캘린더 간에 셀 내용물 교체.
    public static void MoveCalendarContent(TapItem _srcItem, TapItem _destItem)
    {
        // The source content reference is read before any clearing, so dest receives the source
        // object and its type, then source becomes a Default cell with its content cleared.
        GameObject _srcCalendarContent = _srcItem.content;
        GameObject _destCalendarContent = _destItem.content;

        _destItem.SetType(_srcItem.itemType);
        _destItem.ClearContent();
        _destItem.AddCalendarContent(_srcCalendarContent);

        _srcItem.SetType(TapItem.ItemType.Default);
        _srcItem.ClearContent();
    }
}
