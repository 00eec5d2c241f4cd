/*
 * Counts how often this component wakes, storing the tally in PlayerPrefs, and shows a review
 * prompt on every fifth wake until the player answers. Both "no" and "review" set "reviewed" to 1,
 * which stops the prompt for good, while "remind later" only hides the panel. Review also opens
 * the store page from androidLink.
 */
using UnityEngine;

public class ReviewReminder : MonoBehaviour
{
    public GameObject reviewReminder_Panel;

    string androidLink = "market://details?id=com.WeldeVik.ColorBird";
    string iosLink = "itms-apps://itunes.apple.com/app/idcom.WeldeVik.ColorBird";

    private void Awake()
    {
        int accesses = PlayerPrefs.GetInt("appAccesses", 0);
        accesses++;
        PlayerPrefs.SetInt("appAccesses", accesses);
        int reviewed = PlayerPrefs.GetInt("reviewed", 0);

        if(reviewed == 0)
        {
            // Shows on counts 5, 10, 15 and so on.
            if(accesses%5 == 0)
            {
                ShowPanel();
            }
        }
    }

    public void ShowPanel()
    {
        reviewReminder_Panel.SetActive(true);
    }

    public void NoButtonPressed()
    {
        PlayerPrefs.SetInt("reviewed", 1);
        reviewReminder_Panel.SetActive(false);
    }

    public void ReviewButtonPressed()
    {
        PlayerPrefs.SetInt("reviewed", 1);
        reviewReminder_Panel.SetActive(false);

        Application.OpenURL(androidLink);
    }

    public void RemindLaterButtonPressed()
    {
        reviewReminder_Panel.SetActive(false);
    }
}
