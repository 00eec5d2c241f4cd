/*
 * Holds persistent game progress across scenes. One instance survives scene loads and exposes
 * skins, levels, currency, the selected skin and the level being played. Unlock and completion
 * state live in PlayerPrefs as strings with one '0' or '1' per skin or level index. Awake creates
 * these strings from inspector defaults on first run, or pads them when the arrays have grown.
 * Unlock, completion, currency and skin-selection changes are written back to PlayerPrefs
 * immediately, and scene loads named "Menu" or "Game" switch the music.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainGameManager : MonoBehaviour
{
    public static MainGameManager instance;

    public Skin[] skins;
    public Level[] levels;

    private int currency = 0;
    private string unlockedSkins;
    private string unlockedLevels;
    private string doneLevels;
    private int selectedSkin;
    /// <summary>
    /// Stays -1 until SetCurrentPlayingLevel is called; it is not saved, so it resets when the game
    /// restarts.
    /// </summary>
    private int currentPlayingLevel = -1; //De pe LevelSelector
    /// <summary>
    /// Kept only in memory, for other scripts to set and read.
    /// </summary>
    private bool newHighScoreHome;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

        //Atribui ID-urile
        for (int i = 0; i < levels.Length; ++i)
            levels[i].ID = i;

        // IDs equal array indexes, which is how the progress strings and LevelSelector look up
        // entries.
        for (int i = 0; i < skins.Length; ++i)
            skins[i].ID = i;

        // These locals shadow the fields, and the first-run branches fill only the locals. The
        // reads at the end of Awake load the fields from PlayerPrefs whichever branch ran.
        string unlockedSkins = string.Empty, unlockedLevels = string.Empty, doneLevels = string.Empty;
        // "no" marks a missing key, so the string is built from each skin's unlocked flag; three
        // skins with only the first unlocked give "100".
        if (PlayerPrefs.GetString("unlockedSkins", "no") == "no")
        {
            for (int i = 0; i < skins.Length; ++i)
            {
                unlockedSkins += skins[i].unlocked ? '1' : '0';
            }

            PlayerPrefs.SetString("unlockedSkins", unlockedSkins);
        }
        else if (PlayerPrefs.GetString("unlockedSkins").Length != skins.Length)
        {
            string oldPerma = PlayerPrefs.GetString("unlockedSkins");
            this.unlockedSkins = oldPerma;
            // Saved progress is kept and only the new entries are appended from their defaults. A
            // stored string that is already as long or longer is left as it is.
            for (int i = (oldPerma.Length); i < (skins.Length); i++)
            {
                this.unlockedSkins += skins[i].unlocked ? '1' : '0';
            }

            PlayerPrefs.SetString("unlockedSkins", this.unlockedSkins);
        }

        if (PlayerPrefs.GetString("unlockedLevels", "no") == "no")
        {
            for (int i = 0; i < levels.Length; ++i)
            {
                unlockedLevels += levels[i].unlocked ? '1' : '0';
            }

            PlayerPrefs.SetString("unlockedLevels", unlockedLevels);
        }
        else if (PlayerPrefs.GetString("unlockedLevels").Length != levels.Length)
        {
            string oldPerma = PlayerPrefs.GetString("unlockedLevels");
            this.unlockedLevels = oldPerma;
            for (int i = (oldPerma.Length); i < (levels.Length); i++)
            {
                this.unlockedLevels += levels[i].unlocked ? '1' : '0';
            }

            PlayerPrefs.SetString("unlockedLevels", this.unlockedLevels);
        }

        if (PlayerPrefs.GetString("doneLevels", "no") == "no")
        {
            for (int i = 0; i < levels.Length; ++i)
            {
                doneLevels += levels[i].levelDone ? '1' : '0';
            }

            PlayerPrefs.SetString("doneLevels", doneLevels);
        }
        else if (PlayerPrefs.GetString("doneLevels").Length != levels.Length)
        {
            string oldPerma = PlayerPrefs.GetString("doneLevels");
            this.doneLevels = oldPerma;
            for (int i = (oldPerma.Length); i < (levels.Length); i++)
            {
                // New levels always start as not done, whatever their levelDone flag says.
                this.doneLevels += '0';
            }

            PlayerPrefs.SetString("doneLevels", this.doneLevels);
        }

        this.unlockedSkins = PlayerPrefs.GetString("unlockedSkins");
        this.unlockedLevels = PlayerPrefs.GetString("unlockedLevels");
        this.doneLevels = PlayerPrefs.GetString("doneLevels");
        // selectedSkin and currency default to 0 when they were never saved.
        this.selectedSkin = PlayerPrefs.GetInt("selectedSkin", 0);
        this.currency = PlayerPrefs.GetInt("currency", 0);
    }

    // Use this for initialization
    void Start()
    {
        UIManager.instance.UpdateCurrencyDisplay();
    }

    public void UnlockSkin(int ID)
    {
        if (ID > skins.Length - 1)
        {
            Debug.LogError("Wrong ID: out of bounds!");
        }
        if (this.unlockedSkins[ID] == '1')
        {
            Debug.Log("Cannot buy twice. Check implementation in SkinShop.");
        }
        else 
        {
            // Strings are immutable, so one entry is set by copying to a char array and building a
            // new string.
            char[] chars = this.unlockedSkins.ToCharArray();
            chars[ID] = '1';
            this.unlockedSkins = new string(chars);

            PlayerPrefs.SetString("unlockedSkins", this.unlockedSkins);
        }
    }

    public void LevelDone(int ID)
    {
        if (ID > levels.Length - 1)
        {
            Debug.LogError("Wrong ID: out of bounds!");
        }
        // Only a '0' is flipped and saved; a level already marked done is left untouched.
        if (this.doneLevels[ID] == '0')
        {
            char[] chars = this.doneLevels.ToCharArray();
            chars[ID] = '1';
            this.doneLevels = new string(chars);

            PlayerPrefs.SetString("doneLevels", this.doneLevels);
        }
    }

    public void UnlockLevel(int ID)
    {
        if (ID > levels.Length - 1)
        {
            // An out-of-range ID is logged and leaves the string unchanged.
            Debug.LogError("Wrong ID: out of bounds!");
            return;
        }
        if (this.unlockedLevels[ID] == '0') //le deblocam
        {
            char[] chars = this.unlockedLevels.ToCharArray();
            chars[ID] = '1';
            this.unlockedLevels = new string(chars);

            PlayerPrefs.SetString("unlockedLevels", this.unlockedLevels);
        }
    }

    public void SetCurrentPlayingLevel(int ID)
    {
        this.currentPlayingLevel = ID;
    }

    public int GetCurrentPlayingLevel()
    {
        return currentPlayingLevel;
    }

    public bool IsSkinUnlocked(int ID)
    {
        return this.unlockedSkins[ID] == '1' ? true : false;
    }

    public void WithDrawMoney(int cost)
    {
        // With too little currency nothing is taken, and the call gives no sign of it.
        if (currency >= cost)
        {
            this.currency -= cost;
            PlayerPrefs.SetInt("currency", this.currency);
        }
    }

    public void IncrementCurrency()
    {
        this.currency += 1;
        PlayerPrefs.SetInt("currency", this.currency);
    }

    public void IncrementCurrency(int amount)
    {
        this.currency += amount;
        PlayerPrefs.SetInt("currency", this.currency);
    }

    public int GetCurrency()
    {
        return currency;
    }

    public string GetUnlockedSkins()
    {
        return unlockedSkins;
    }

    public string GetUnlockedLevels()
    {
        return unlockedLevels;
    }

    public string GetDoneLevels()
    {
        return doneLevels;
    }

    public int GetSelectedSkin()
    {
        return selectedSkin;
    }

    public bool GetNewHighScoreHome()
    {
        return newHighScoreHome;
    }

    public void SetNewHighScoreHome(bool b)
    {
        newHighScoreHome = b;
    }

    public void SetSelectedSkin(int ID)
    {
        selectedSkin = ID;
        PlayerPrefs.SetInt("selectedSkin", ID);
    }

    public Sprite GetCompleteSkinImage(int skin_id)
    {
        if (skin_id >= skins.Length)
        {
            Debug.Log("Skin out of bound. Wrong entry in database? Not updated game? Will return default skin 0.");
            // Any ID at or beyond the array length falls back to skin 0's sprite.
            return skins[0].complete;
        }
        else
        {
            return skins[skin_id].complete;
        }
    }

    //This is called each time a scene is loaded.
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        // Names are compared exactly, so scenes with other names, such as the numbered level
        // scenes, change no music here.
        if (scene.name == "Menu")
        {
            UIManager.instance.UpdateCurrencyDisplay();
            Music.instance.PlayMenuMusic();
        }
        if (scene.name == "Game")
        {
            Music.instance.PlayGameMusic();
        }
    }

    void OnEnable()
    {
        // Subscribed on enable and removed on disable, so a disabled or destroyed manager stops
        // reacting to scene loads.
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }
    
}
