using UnityEngine;

public class Wings : MonoBehaviour
{
    Quaternion initialWingsRotation;
    // Start is called before the first frame update
    void Start()
    {
        initialWingsRotation = transform.localRotation;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Flips the wing 50 degrees and resets it 0.18 s later; a second call before that adds to the
    /// rotation.
    /// </summary>
    public void AnimateWings()
    {
        transform.Rotate(0, 0, 50);
        Invoke("ResetWings", 0.18f);
    }
    public void ResetWings()
    {
        transform.localRotation = initialWingsRotation;
    }
}
