/*
 * Describes the JSON shape for an enemy group: a root group object holding an enemies list, which
 * EnemyDataLoader hands back from GetList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ISerializationCallbackReceiver = UnityEngine.ISerializationCallbackReceiver;

[Serializable]
public class EnemyDataLoader : ILoader<EnemyData>
{
    public EnemyGroupData group;
    public List<EnemyData> GetList()
    {
        return group.enemies;
    }
}

[Serializable]
public class EnemyGroupData
{
    public string name;
    public string id;

    public List<EnemyData> enemies;
}

[Serializable]
public class EnemyData : ISerializationCallbackReceiver
{
    public string name;
    public string id;
    public string type;

    public Data_Status_Enemy status;

    [NonSerialized] public Define.EnemyType E_Type;

    public void OnBeforeSerialize() { }

    /// <summary>
    /// The enum is rebuilt after each deserialization from the type text, ignoring case; a null,
    /// empty or unmatched string yields Unknown.
    /// </summary>
    public void OnAfterDeserialize()
    {
        if (Enum.TryParse(type, true, out Define.EnemyType e_type))
            this.E_Type = e_type;
        else
            this.E_Type = Define.EnemyType.Unknown;
    }
}
