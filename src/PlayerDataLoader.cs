/*
 * Maps a JSON root with a single status object, which GetSingle returns for
 * DataManager.LoadSingle.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerDataLoader : ISerializationCallbackReceiver, ILoader<Data_Status_Player>
{
    public Data_Status_Player status;

    public Data_Status_Player GetSingle() { return status; }
    public void OnBeforeSerialize() { }
    public void OnAfterDeserialize() { }
}
