/*
 * Decides at startup whether to show a promotional banner and handles its two buttons, keeping its
 * state in PlayerPrefs. The first launch only sets First_run. On later launches a temp_close
 * countdown must reach zero, and then a delayed connectivity check runs and shows the banner if it
 * has never been followed. Closing restarts the countdown, while following the link turns the
 * banner off for good and grants coins.
 */
using System.Collections;
using UnityEngine;

public class add_baner : MonoBehaviour
{
    public GameObject baner_1;
    private int temp_close;
    private int active_game_baner_1;
    private int money;
    // Use this for initialization
    void Start()
    {
        active_game_baner_1 = PlayerPrefs.GetInt("active_game_baner_1_0");
        temp_close = PlayerPrefs.GetInt("temp_close");
        
        // Example: after a close stores 5, the next four launches decrement it to 4, 3, 2 and 1
        // and skip the banner; the fifth reaches 0 and may show it.
        if (temp_close > 0)
        {
            temp_close--;
            PlayerPrefs.SetInt("temp_close", temp_close);
            temp_close = PlayerPrefs.GetInt("temp_close");   
        }

        if (PlayerPrefs.GetInt("First_run") == 1 && temp_close <= 0)
        {
            StartCoroutine(wwwGETUrl());
        }
        else
        {
            PlayerPrefs.SetInt("First_run", 1);
        }

    }



    IEnumerator wwwGETUrl()
    {
        // Only notify if they get to connect to the site successfully
        yield return new WaitForSeconds(3.0f);

        // The request only tests connectivity and its body is not read; any error leaves the
        // banner hidden.
        string url = "http://www.google.com";
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            
        
        Debug.Log(PlayerPrefs.GetInt("First_run") + "   " + active_game_baner_1);
        if (PlayerPrefs.GetInt("First_run") == 1 && active_game_baner_1 == 0)
        {
            baner_1.SetActive(true);
        }
    }
    }
    

    // Update is called once per frame
    void Update () {

    }

    public void baner_close(int id_button)
    {
        // money is loaded on every call but written back only by the link button, which adds 1000.
        money = PlayerPrefs.GetInt("player_money");
        if (id_button == 0)
        {
            temp_close = 5;
            PlayerPrefs.SetInt("temp_close", temp_close);
            baner_1.SetActive(false);
        }
        if (id_button == 1)   //кросфир
        {
            
            Application.OpenURL("market://details?id=com.jaldera.CFO");
            // A value of 1 here stops the coroutine from ever showing the banner again.
            PlayerPrefs.SetInt("active_game_baner_1_0", 1);
            baner_1.SetActive(false);
            money = money + 1000;
            PlayerPrefs.SetInt("player_money",money);

            temp_close = 5;
            PlayerPrefs.SetInt("temp_close", temp_close);
        }
    }
}
