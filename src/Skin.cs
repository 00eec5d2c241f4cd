/*
 * Serializable skin data: cost, default unlock flag, index ID, normal and dead sprites, and
 * optional wings.
 */
using UnityEngine;

[System.Serializable]
public class Skin
{
    [Header("PROPRETIES")]
    public int cost;
    public bool unlocked;
    public int ID;

    [Header("SKINS")]
    public Sprite complete;
    public Sprite dead_complete;

    [Header("If null: base wings will be used")]
    public Sprite wings;
}
