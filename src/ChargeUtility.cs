/*
 * Creates a shop charge row: it loads the charge prefab from Resources, instantiates it under the
 * given parent and binds the model and click callback through its ChargeHandler.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ChargeUtility : MonoBehaviour
{
    public static ChargeHandler CreateChargeMenuItem(ChargeModel _chargeModel, Transform _parent, Action<ChargeModel> _onClick) {
        var pathBuilder = new StringBuilder ();
		pathBuilder.Append ("Menu/Shop/Diamond_Charge");
		var prefab = Resources.Load (pathBuilder.ToString ()) as GameObject;
		var hierarchyInstance = Instantiate (prefab);

		// Passing false keeps the prefab's local layout instead of its world position.
		hierarchyInstance.transform.SetParent(_parent, false);
		var chargeMenuItemHandler = hierarchyInstance.GetComponent<ChargeHandler> ();
        chargeMenuItemHandler.SetBindings(_chargeModel, _onClick);

		prefab=null;
		Resources.UnloadAsset(prefab);
		return chargeMenuItemHandler;
	}

}
