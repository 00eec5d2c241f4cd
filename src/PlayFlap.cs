using UnityEngine;

public class PlayFlap : MonoBehaviour
{
    public AudioClip audio_flap;
    private void Awake()
    {
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Plays the flap clip at this position with no mute check, unlike the player's own flap sound.
    /// </summary>
    public void PlayFlapNow()
    {
        AudioSource.PlayClipAtPoint(audio_flap, transform.position);
    }
}
