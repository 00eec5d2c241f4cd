/*
 * Shows the saved skin on a menu screen. The homepage variant sets the body and wing images;
 * otherwise only the dead-body image is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSkinHome : MonoBehaviour
{
    public bool homepage;
    public Image completeBody;
    public Image completeDeadBody;
    public Image leftWing;
    public Image rightWing;

    private void Start()
    {
        Debug.Log("Selected Skin: " + PlayerPrefs.GetInt("selectedSkin"));
        UpdatePlayerSkin();
    }
    public void UpdatePlayerSkin()
    {
        int skinId = PlayerPrefs.GetInt("selectedSkin", 0);
        // An unset key gives index 0, and an index at or past skins.Length falls back to skin 0.
        Skin newSkin = MainGameManager.instance.skins[skinId < MainGameManager.instance.skins.Length ? skinId : 0];
        if (homepage)
        {
            completeBody.sprite = newSkin.complete;
            //if wings are null, get the player's current sprite
            if (newSkin.wings != null)
            {
                leftWing.sprite = newSkin.wings;
                rightWing.sprite = newSkin.wings;
            }
        }
        else
        {
            completeDeadBody.sprite = newSkin.dead_complete;
        }
    }
}
