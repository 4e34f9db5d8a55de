// Stand-in for the Google Analytics Plugin for Unity (GoogleAnalyticsV4 and its hit builders), an analytics
// service: hits are printed. No scene object holds the tracker, so GoogleAnalyticsV4.instance stays null.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public static GoogleAnalyticsV4 instance;

	void Awake() { instance = this; }

	public void LogScreen(AppViewHitBuilder _builder) { Send("screen", _builder); }
	public void LogItem(ItemHitBuilder _builder) { Send("item", _builder); }
	public void LogTransaction(TransactionHitBuilder _builder) { Send("transaction", _builder); }
	public void LogEvent(string _category, string _action, string _label, long _value) { Send("event", string.Join(", ", _category, _action, _label, _value)); }
	/// <summary>
	/// This does nothing here; in the plugin it sends the queued hits.
	/// </summary>
	public void DispatchHits() { }

	/// <summary>
	/// Hits are only written to the console here, while the plugin sends them to Google Analytics.
	/// </summary>
	static void Send(string _kind, object _hit) { Console.WriteLine("Analytics " + _kind + ": " + _hit); }
}

public abstract class HitBuilder<T> where T : HitBuilder<T>
{
	readonly Dictionary<string, object> values = new Dictionary<string, object>();
	protected T Set(string _name, object _value) { values[_name] = _value; return (T)this; }
	public override string ToString() { return string.Join(", ", values.Select(kv => kv.Key + "=" + kv.Value)); }
}

public class AppViewHitBuilder : HitBuilder<AppViewHitBuilder>
{
	public AppViewHitBuilder SetScreenName(string _screenName) { return Set("screenName", _screenName); }
}

public class ItemHitBuilder : HitBuilder<ItemHitBuilder>
{
	public ItemHitBuilder SetTransactionID(string _id) { return Set("transactionID", _id); }
	public ItemHitBuilder SetName(string _name) { return Set("name", _name); }
	public ItemHitBuilder SetSKU(string _sku) { return Set("SKU", _sku); }
	public ItemHitBuilder SetPrice(double _price) { return Set("price", _price); }
	public ItemHitBuilder SetCategory(string _category) { return Set("category", _category); }
	public ItemHitBuilder SetQuantity(long _quantity) { return Set("quantity", _quantity); }
	public ItemHitBuilder SetCurrencyCode(string _code) { return Set("currencyCode", _code); }
}

public class TransactionHitBuilder : HitBuilder<TransactionHitBuilder>
{
	public TransactionHitBuilder SetTransactionID(string _id) { return Set("transactionID", _id); }
	public TransactionHitBuilder SetAffiliation(string _affiliation) { return Set("affiliation", _affiliation); }
	public TransactionHitBuilder SetRevenue(double _revenue) { return Set("revenue", _revenue); }
	public TransactionHitBuilder SetTax(double _tax) { return Set("tax", _tax); }
	public TransactionHitBuilder SetShipping(double _shipping) { return Set("shipping", _shipping); }
	public TransactionHitBuilder SetCurrencyCode(string _code) { return Set("currencyCode", _code); }
}
