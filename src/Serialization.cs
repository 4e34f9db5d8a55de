/*
 * Lets Unity's serializer store a list or a dictionary, since it handles lists but not
 * dictionaries. The dictionary form copies its pairs into parallel key and value lists before
 * serialization and builds a new dictionary from them after deserialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[Serializable]
public class Serialization<T>
{
    [SerializeField]
    private List<T> target;
    public Serialization(List<T> target)
    {
        this.target = target;
    }
    //プロパティからの取り出し
    public List<T> ToList()
    {
        return target;
    }
}
//Dictionary型
[Serializable]
public class Serialization<TKey, TValue> : ISerializationCallbackReceiver
{
    // DictionaryはUnityでシリアライズ不可能であるため、2つの配列を使って格納する
    [SerializeField]
    private List<TKey> keys;
    [SerializeField]
    private List<TValue> values;

    private Dictionary<TKey, TValue> target;

    //シリアライズしたいDictionaryを紐づける
    public Serialization(Dictionary<TKey, TValue> target)
    {
        this.target = target;
    }

    //プロパティからの取り出し
    public Dictionary<TKey, TValue> ToDictionary()
    {
        return target;
    }

    //Dictionaryで管理しているkeyとValueを分けてSerializeする
    public void OnBeforeSerialize()
    {
        // Keys and Values enumerate in matching order, so index i pairs across both lists.
        keys = new List<TKey>(target.Keys);
        values = new List<TValue>(target.Values);
    }

    //SerializeしたデータをDictionaryデータに戻す
    public void OnAfterDeserialize()
    {
        // Extra entries in the longer list are dropped: 3 keys and 2 values give 2 pairs.
        var count = Math.Min(keys.Count, values.Count);
        target = new Dictionary<TKey, TValue>(count);
        for (var i = 0; i < count; ++i)
        {
            target.Add(keys[i], values[i]);
        }
    }
}
