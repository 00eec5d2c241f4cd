using UnityEngine;

/// <summary>
/// An obstacle that SpawnManager pools: the object id is the index of its prefab.
/// </summary>
public interface ISpawnable
{
    void SetInitialScale();
    int GetObjectID();
    void SetObjectID(int id);
    GameObject GetGameObject();
}
