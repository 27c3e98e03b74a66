/*
 * Opens an external page for each social button, chosen by button id: a fixed page, a Twitter
 * share intent or the app's store listing. Start replaces the share text with a localized phrase,
 * so sharing reflects the current language only after Start has run.
 */
using UnityEngine;

public class SocialNetwork : MonoBehaviour 
{
	private string Address = "http://twitter.com/intent/tweet";
	
	private string description = "Crash Day : Derby Simulator - Разрушение. Стрельба. Гонка. Трюки. Взрывы.";
	private string url = "http://play.google.com/store/apps/details?id=com.JALDERA.CrashSimulator";
	private string lang = "en";

    // Use this for initialization
    void Start ()
    {
        description = "Crash Day : Derby Simulator - " + Localization.text_menu_button[8];
    }

	// Update is called once per frame
	void Update ()
    {
	
	}
    
    public void soc_button(int id_button)
    {
        if (id_button == 0) //facebook
        {
            Application.OpenURL("http://www.facebook.com/ZalbeTor/");
        }

        if (id_button == 1) //twitter
        {
            // Each value is URL-escaped so spaces and non-ASCII characters in the localized text
            // survive in the query string.
            Application.OpenURL( Address + "?text=" + WWW.EscapeURL(description) + "&url=" + WWW.EscapeURL(url) + "&lang=" + WWW.EscapeURL(lang) );
        }

        if (id_button == 2) //like to us
        {
            Application.OpenURL("market://details?id=com.JALDERA.CrashSimulator");
        }
    }
}
