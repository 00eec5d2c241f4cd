/*
 * Serializable per-level data: ID, default unlock and completion flags, and description text.
 */
using UnityEngine;

[System.Serializable]
public class Level
{
    [Header("PROPRETIES")]
    public int ID;
    public bool unlocked;
    public bool levelDone;

    [Header("DESCRIPTION")]
    public string levelDescription;
}
