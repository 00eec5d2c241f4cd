using UnityEngine;

/// <summary>
/// Applies the saved skin to the player's body and both wings when the object wakes.
/// </summary>
public class Levels_PlayerSkin : MonoBehaviour
{
    public SpriteRenderer completeBody;
    public SpriteRenderer wingF;
    public SpriteRenderer wingB;


    public Sprite defaulWings;

    void Awake()
    {
        UpdatePlayerSkin();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdatePlayerSkin()
    {

        // 0 is used when nothing is saved, or, as in GetCompleteSkinImage, when the saved index is
        // past MainGameManager's skin list.
        int skinId = PlayerPrefs.GetInt("selectedSkin", 0);
        Skin s = MainGameManager.instance.skins[skinId < MainGameManager.instance.skins.Length ? skinId : 0];

        GameObject plg = GameObject.FindWithTag("Player");
        LevelsPlayer _plLevels = plg.GetComponent<LevelsPlayer>();
        if (_plLevels == null)
        {
            Debug.Log("No player found!");
        }


        completeBody.sprite = s.complete;
        // A skin without its own wings falls back to the default wing sprite.
        if (s.wings == null)
        {
            wingF.sprite = defaulWings;
            wingB.sprite = defaulWings;
        }
        else
        {
            wingF.sprite = s.wings;
            wingB.sprite = s.wings;
        }
    }
}
