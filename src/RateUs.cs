/*
 * Shows a rate-this-app panel with an animated star fill and records the answer in the PlayerPrefs
 * key RateUs. The stored value acts as a state: 0 shows the panel, 99 hides it for good, and other
 * positive values count down launches before it shows. Star buttons set the chosen rating, and the
 * OK and close buttons settle the stored state and hide the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUs : MonoBehaviour
{
    [Header("Только: com.jaldera.namegame")]
    public string url_game_rate_us;
    public GameObject PanelRateUs;
    private int RateUs_true;
    private int click_stars;
    private float stars_temp;

    public Text TextRateUs;
    public Text Text_please_rate_us;
    public Text Text_thank_you;
    public Text Text_ok;
    public Text Text_close;
    public Image Image_star_fill;

	// Use this for initialization
	void Start ()
    {
        RateUs_true = PlayerPrefs.GetInt("RateUs");
        // Example: a stored 10 is decremented on each Start and hides the panel ten times; the
        // eleventh Start reads 0 and shows it.
        if (RateUs_true > 0 && RateUs_true != 99)
        {
            RateUs_true--;
            PlayerPrefs.SetInt("RateUs", RateUs_true);
            PanelRateUs.SetActive(false);
        }
        else if (RateUs_true != 99)
            PanelRateUs.SetActive(true);
        else
            PanelRateUs.SetActive(false);

        // 5 is the value before any star is tapped; under the fill formula it gives 1.2, at or
        // beyond a full fill.
        click_stars = 5;
        TextRateUs.text = Localization.text_rate_us[0];
        Text_please_rate_us.text = Localization.text_rate_us[1];
        Text_thank_you.text = Localization.text_rate_us[2];
        Text_ok.text = Localization.text_menu_button[5];
        Text_close.text = Localization.text_button_options[4];
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (stars_temp != click_stars)
        {
            stars_temp = Mathf.MoveTowards(stars_temp, click_stars, Time.deltaTime * 5);
            // Star index maps to fill as (index+1)/5, so index 2 gives 0.6 and index 4 gives 1. At
            // 5 units per second the fill sweeps to the tapped star in under a second.
            Image_star_fill.fillAmount = (stars_temp + 1) * 0.2f;
        }

    }

    public void button_rate(int id_button)
    {
        click_stars = id_button;
    }

    public void button_rate_ok(int id_button)
    {
        if (id_button == 0) //well
        {
            // Only index 3 or higher, four or more stars under the fill mapping, opens the store
            // page; lower ratings are still stored as answered.
            if (click_stars >= 3)
            {
                Application.OpenURL("market://details?id=" + url_game_rate_us);
                RateUs_true = 99;
                PlayerPrefs.SetInt("RateUs", RateUs_true);
                PanelRateUs.SetActive(false);
            }
            else
            {
                RateUs_true = 99;
                PlayerPrefs.SetInt("RateUs", RateUs_true);
                PanelRateUs.SetActive(false);
            }
        }

        if (id_button == 1) //no
        {
            // 10 postpones the prompt instead of ending it; see the countdown in Start.
            RateUs_true = 10; 
            PlayerPrefs.SetInt("RateUs", RateUs_true);
            PanelRateUs.SetActive(false);
        }

    }

}
