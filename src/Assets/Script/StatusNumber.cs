/*
 * Mirrors the player's current heart, evi or crystal count into UI text, one counter per component
 * chosen by the heart, evi and crystal flags, with heart checked first, then evi, then crystal.
 * Start copies the scene's PlayerDataManager into the shared static playerData and writes the
 * value once. After that, Number_Update runs every frame and rewrites the text only when the live
 * value differs from the one it last cached. Hearts above 99 show "99" with the heart_plus image
 * enabled, while evi and crystal above 99999 show "99999" with no marker.
 */
using UnityEngine;
using UnityEngine.UI;
using torretroLib;
using multi;

public class Numbers : MonoBehaviour
{
    public GameObject[] numbers;


    public Sprite[] sprites;

    public bool heart;
    public bool evi;
    public bool crystal;

    [SerializeField]
    private Text heart_num_text;
    [SerializeField]
    private Text crystal_num_text;
    [SerializeField]
    private Text evi_num_text;
    [SerializeField]
    private Image heart_plus;

    /// <summary>
    /// Static, so every Numbers instance reads the same PlayerDataManager, and each Start reassigns
    /// it from SceneDataManager.
    /// </summary>
    public static PlayerDataManager playerData;
    /// <summary>
    /// These hold the last values Number_Update wrote and start at 0, so a live value of 0 never
    /// triggers a write there; Number_Start's first write is what shows it.
    /// </summary>
    private int heart_num;
    private int crystal_num;
    private int evi_num;


    void Start()
    {
        playerData = SceneDataManager.Instance.PlayerData;
        Number_Start();
    }

    // Update is called once per frame
    void Update()
    {
        Number_Update();
    }

    /// <summary>
    /// Writes the given player's value once and leaves the caches alone; here the last else writes
    /// crystal text whenever neither heart nor evi is set, even with crystal false.
    /// </summary>
    public void setNumber(PlayerDataManager player)
    {
        if (heart)
        {
            if (player.CurHeart > 99)
            {
                heart_plus.enabled = true;
                heart_num_text.text = "99";
            }
            else
            {
                heart_plus.enabled = false;
                heart_num_text.text = player.CurHeart.ToString();
            }
        }
        else if (evi)
        {
            if (player.CurEvi > 99999)
            {
                evi_num_text.text = "99999";
            }
            else
            {
                evi_num_text.text = player.CurEvi.ToString();
            }
        }
        else
        {
            if (player.CurCrystal > 99999)
            {
                crystal_num_text.text = "99999";
            }
            else
            {
                crystal_num_text.text = player.CurCrystal.ToString();
            }
        }
    }

    public void Number_Update()
    {
        // Each flag test is joined with its change test, so a component with several flags falls
        // through to the next counter whenever the earlier one is unchanged; at most one text is
        // written per frame.
        if (heart && heart_num != playerData.CurHeart)
        {
            // Example: CurHeart 150 shows "99" with heart_plus enabled, and 42 shows "42" with it
            // hidden.
            if (playerData.CurHeart > 99)
            {
                heart_plus.enabled = true;
                heart_num_text.text = "99";
            }
            else
            {
                heart_plus.enabled = false;
                heart_num_text.text = playerData.CurHeart.ToString();
            }
            heart_num = playerData.CurHeart;
        }
        else if (evi && evi_num != playerData.CurEvi)
        {
            if (playerData.CurEvi > 99999)
            {
                evi_num_text.text = "99999";
            }
            else
            {
                evi_num_text.text = playerData.CurEvi.ToString();
            }
            evi_num = playerData.CurEvi;
        }
        else if (crystal && crystal_num != playerData.CurCrystal)
        {
            if (playerData.CurCrystal > 99999)
            {
                crystal_num_text.text = "99999";
            }
            else
            {
                crystal_num_text.text = playerData.CurCrystal.ToString();
            }
            crystal_num = playerData.CurCrystal;
        }

    }

    public void Number_Start()
    {
        if (heart)
        {
            if (playerData.CurHeart > 99)
            {
                heart_plus.enabled = true;
                heart_num_text.text = "99";
            }
            else
            {
                heart_plus.enabled = false;
                heart_num_text.text = playerData.CurHeart.ToString();
            }
        }
        else if (evi)
        {
            if (playerData.CurEvi > 99999)
            {
                evi_num_text.text = "99999";
            }
            else
            {
                evi_num_text.text = playerData.CurEvi.ToString();
            }
        }
        else if (crystal)
        {
            if (playerData.CurCrystal > 99999)
            {
                crystal_num_text.text = "99999";
            }
            else
            {
                crystal_num_text.text = playerData.CurCrystal.ToString();
            }
        }
    }
}
