using UnityEngine;

/// <summary>
/// Applies the saved skin's body and wing sprites to the in-game player.
/// </summary>
public class PlayerSkin : MonoBehaviour
{
    public SpriteRenderer completeBody;
    public SpriteRenderer wingF;
    public SpriteRenderer wingB;
    public Sprite defaulWings;

    private void Awake()
    {
        UpdatePlayerSkin();
    }
    // Update is called once per frame
    void Update()
    {   

        
    }
    public void UpdatePlayerSkin()
    {
        // Defaults to skin 0 when nothing is saved or the saved index is past the skins list.
        int skinId = PlayerPrefs.GetInt("selectedSkin", 0);
        Skin newSkin = MainGameManager.instance.skins[skinId < MainGameManager.instance.skins.Length ? skinId : 0];

        GameObject m_player = GameObject.FindWithTag("Player");
        PlayerController _player = m_player.GetComponent<PlayerController>();
        if (_player == null)
        {
            Debug.Log("No player found!");
        }

        completeBody.sprite = newSkin.complete;
        //if wings are null, use the default wings sprite
        if (newSkin.wings == null)
        {
            wingF.sprite = defaulWings;
            wingB.sprite = defaulWings;
        }
        else
        {
            wingF.sprite = newSkin.wings;
            wingB.sprite = newSkin.wings;
        }
    }
}
