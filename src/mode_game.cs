/*
 * Runs one match for a mode read from PlayerPrefs. Start links five scoreboard rows to the cars
 * listed in UI_elements and sets up the HUD for that mode. Update drives the per-frame parts:
 * countdown timers, simulated bot scores in the stunt modes, bomb placement and fuse, and the
 * knock-out check. Scores arrive through add_crash_point, add_handed_bomb and add_damage_player.
 * add_crash_point re-sorts and redraws the table, then calls WRECKING_MATCH, which tests the
 * mode's end condition, works out place, rating and money, adds them to saved totals and opens the
 * finish screen. Once finish is set, Update's mode logic stops and add_crash_point no longer
 * re-runs the end check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One scoreboard row holding a car's ID from its car controller, the shown name and its points;
/// sort_by_points moves these values between rows.
/// </summary>
[System.Serializable]
public class player_info
{
    public int id_car;
    public string name;
    public int points;
}

public class mode_game : MonoBehaviour
{
    /// <summary>
    /// Режим игры выбранный игроком в меню
    /// </summary>
    public ModeGame ModeGameSetting;
    /// <summary>
    /// Integer value of ModeGame, compared directly with numbers below: by declaration order 5 to 7
    /// are the three bomb modes, 8 is RACE_lap and 9 is RACE_knock_out_race.
    /// </summary>
    private int mode_game_id;
    /// <summary>
    /// игровые очки игрока
    /// </summary>
    private int score_player;
    /// <summary>
    /// игровые очки нанесенные игроком
    /// </summary>
    private int damage_player;
    /// <summary>
    /// ID выбранной игроком машины
    /// </summary>
    private int id_car_select;
    /// <summary>
    /// На каком игровом месте финишировал игрок
    /// </summary>
    private int number_player;
    /// <summary>
    /// Car ID, not row index, passed to add_crash_point for the next simulated bot score; it cycles
    /// 1, 2, 3, 4, 1 and so matches whichever car has that ID.
    /// </summary>
    private int id_bot_add_score;
    /// <summary>
    /// Saved win count for this mode; the stunt modes widen bot score ranges with it until a cap
    /// (26 wins for the countdown, 21 for the target score), after which fixed ranges apply.
    /// </summary>
    private int mode_win;
    /// <summary>
    /// Difficulty level from PlayerPrefs; each step adds 10% to a simulated bot score, so level 3
    /// turns a roll of 400 into 520.
    /// </summary>
    private int game_complexity;
    /// <summary>
    /// Сколько передач бомбы пройдет за игру
    /// </summary>
    private int round_bomb;
    /// <summary>
    /// Игровые очки получуны игроками при взрыве бомбы
    /// </summary>
    public int[] handed_bomb_info;
    /// <summary>
    /// Игровой финиш, сколько очков нужно собрать для победы
    /// </summary>
    [HideInInspector]
    public int game_goal;



    /// <summary>
    /// HUD texts, car targets and result-screen objects all come from this UI_elements on the same
    /// GameObject.
    /// </summary>
    private UI_elements UI_elements_scr;

    /// <summary>
    /// One weaponry per car in UI_elements.car_target order; unlike the scoreboard rows it is never
    /// sorted, so index 0 stays the first car target, which the code reads as the player's car.
    /// </summary>
    private weaponry[] weaponry_scr;

    /// <summary>
    /// Row index of the next car to be knocked out in the ring modes; it starts at 4, the last row,
    /// and drops by one per knock-out, so it also equals cars left minus one.
    /// </summary>
    private int id_player_sortie;



    /// <summary>
    /// Five slots: index 0 starts as the human player and 1–4 as bots, but sort_by_points reorders
    /// them by points, so after any score change an index no longer means a fixed car.
    /// </summary>
    public player_info[] player_info = new player_info[5];
    /// <summary>
    /// Display names by starting slot: slot 0 comes from the saved player name and slots 1 to 4 are
    /// fixed bot names.
    /// </summary>
    private string[] name_players = new string[5];

    /// <summary>
    /// Minutes shown by the stunt countdown clock.
    /// </summary>
    private float mm;
    /// <summary>
    /// Seconds left in the current minute, counted down each frame from 60.
    /// </summary>
    private float ss;
    /// <summary>
    /// Minute value last loaded; setting it to 99 makes the next frame load a new minute, because
    /// mm never reaches that value.
    /// </summary>
    private float mm_temp;

    /// <summary>
    /// Seconds until the next simulated bot score in the stunt modes: 15 at the start, then a
    /// random whole 5 to 9 seconds.
    /// </summary>
    private float timer_score_bot_add;

    /*PASS THE BOMB***************************************************************************************************/

    private GameObject bomb_pref;
    //Number of bombs passed in the game
    private int round_bomb_total;
    //Installed bombs
    private bool installing_bomb_player;

    /*GENERAL SETTINGS************************************************************************************************/

    //Text playres racing for UI
    public Text[] Text_name_players;
    //Text playrers point for UI
    public Text[] Text_point_players;
    /// <summary>
    /// Main HUD counter; its format depends on the mode: score over goal, cars left over 5, lead
    /// over goal, or a plain score.
    /// </summary>
    private Text Text_point_number;

    /// <summary>
    /// Shows timer_hit as a countdown in the timed modes.
    /// </summary>
    private Text Text_timer_hit;

    /// <summary>
    /// Result-screen line that shows the player's finishing place.
    /// </summary>
    private Text text_player_number_finish;
    /// <summary>
    /// Set once the match has ended; it stops Update's mode logic, stops add_crash_point from
    /// re-running the end check and keeps end_round_bomb from starting another round.
    /// </summary>
    private bool finish;
    /// <summary>
    /// Static countdown whose meaning depends on the mode: the 30 s survival timer, the stunt time
    /// not yet loaded into the clock, or the 45 s bomb fuse.
    /// </summary>
    public static float timer_hit;

    /// <summary>
    /// Played when the player's car gains points.
    /// </summary>
    public AudioSource snd_add_score;

    /// <summary>
    /// Knock-out trigger: Update handles the player's placing only while this is false, then sets
    /// it back to true; Start sets it true.
    /// </summary>
    [HideInInspector]
    public bool up_info_race;
    /*****************************************************************************************************************/

    void Start()
    {
        // Reads the mode and settings from PlayerPrefs, links each of the five rows to a car, then
        // sets the HUD for the chosen mode; the ad request runs after a one-second delay.
        StartCoroutine(AdmobAds());
        finish = false;
        installing_bomb_player = false;
        up_info_race = true;
        round_bomb = 1;
        // Row 4 is last place, so the first knock-out targets the bottom row.
        id_player_sortie = 4;
        mode_game_id = PlayerPrefs.GetInt("mode_game");
        ModeGameSetting = (ModeGame)mode_game_id;
        UI_elements_scr = GetComponent<UI_elements>();
        Text_point_number = UI_elements_scr.Text_point_number;
        Text_timer_hit = UI_elements_scr.Text_timer_hit;
        text_player_number_finish = UI_elements_scr.text_player_number_finish;
        // The first simulated bot score arrives 15 seconds in.
        timer_score_bot_add = 15;
        // One pending bomb-points slot per scoreboard row.
        handed_bomb_info = new int[Text_name_players.Length];
        id_car_select = PlayerPrefs.GetInt("id_car_select");
        game_complexity = PlayerPrefs.GetInt("game_complexity");
        // Keyed by mode number, the same key the finish code increments on a first place.
        mode_win = PlayerPrefs.GetInt("mode_game_win_" + mode_game_id);
        name_players[0] = PlayerPrefs.GetString("name_pleyer");
        name_players[1] = "Ming";
        name_players[2] = "Vince";
        name_players[3] = "Martin";
        name_players[4] = "Gilfoyle";

        // Replaces any assigned array: each row's points text is the first child of its name text.
        Text_point_players = new Text[Text_name_players.Length];
        weaponry_scr = new weaponry[Text_name_players.Length];

        // Uses the scoreboard's five rows, so Text_name_players and car_target need at least five
        // entries; row i starts as car target i, with slot 0 as the player.
        for (int i = 0; i < player_info.Length; i++)
        {
            Text_point_players[i] = Text_name_players[i].transform.GetChild(0).GetComponent<Text>();
            RCCCarControllerV2 RCC_scr = UI_elements_scr.car_target[i].GetComponent<RCCCarControllerV2>();
            weaponry_scr[i] = UI_elements_scr.car_target[i].GetComponent<weaponry>();
            // The car controller's ID is the key later used to match scores, weaponry and rows.
            player_info[i].id_car = RCC_scr.ID_Car;
            player_info[i].name = name_players[i];
            player_info[i].points = 0;
        }

        // With all points at zero the sort swaps nothing, so the first draw keeps the starting
        // order.
        text_progress_game_info();

        id_bot_add_score = 1;
        // 99 differs from mm's starting 0, so the stunt countdown loads its first minute on the
        // first frame.
        mm_temp = 99;
        game_goal = PlayerPrefs.GetInt("game_goal");

        if (ModeGameSetting == ModeGame.WRECKING_MATCH_deathmarch)
        {
            score_player = 0;
            Text_point_number.text = score_player + "/" + game_goal;
        }

        if (ModeGameSetting == ModeGame.WRECKING_MATCH_last_man_standing)
        {
            // The survival counter starts at five cars running.
            Text_point_number.text = 5 + "/" + 5;

            timer_hit = 30;
            Text_timer_hit.text = 30 + "";
        }

        if (ModeGameSetting == ModeGame.WRECKING_MATCH_wrecks_in_advansed)
        {
            Text_point_number.color = Color.green;
            Text_point_number.text = "+0" + "/" + game_goal;
        }

        // Five minutes in seconds; Update moves this into the clock one minute at a time.
        if (ModeGameSetting == ModeGame.STRUNT_SHOW_timer_cnountdown)
        {
            timer_hit = 300;
            Text_point_number.text = 0 + "";
        }

        if (ModeGameSetting == ModeGame.STRUNT_SHOW_reach_target_score)
        {
            Text_point_number.text = "0" + "/" + (game_goal);
        }
        //Игровой финиш доставить бомбу до пелета
        if (ModeGameSetting == ModeGame.PASS_THE_BOMB_3 ||
            ModeGameSetting == ModeGame.PASS_THE_BOMB_5 ||
            ModeGameSetting == ModeGame.PASS_THE_BOMB_10)
        {
            if (ModeGameSetting == ModeGame.PASS_THE_BOMB_3)
            {
                round_bomb_total = 3;
            }

            if (ModeGameSetting == ModeGame.PASS_THE_BOMB_5)
            {
                round_bomb_total = 5;
            }

            if (ModeGameSetting == ModeGame.PASS_THE_BOMB_10)
            {
                round_bomb_total = 10;
            }

            // A single bomb object is loaded once and moved between cars each round.
            bomb_pref = Instantiate(Resources.Load("Prefabs/bomb", typeof(GameObject))) as GameObject;
            Text_point_number.text = "0";
        }

        //Игровой финиш пересечь линию финиша 4 круга
        if (mode_game_id == 8)
        {
            Text_point_number.text = "0/" + game_goal * 4;
            number_player = 0;
        }
        // Value 9 is RACE_knock_out_race; all five cars start running.
        if (mode_game_id == 9)
        {
            Text_point_number.text = "5/5";
        }
    }

    /// <summary>
    /// Покаж рекламу
    /// </summary>
    /// <returns></returns>
    IEnumerator AdmobAds()
    {
        // Waits a second, then preloads an interstitial unless the no_ads flag is set;
        // WRECKING_MATCH shows it on a finish below first place.
        yield return new WaitForSeconds(1.0f);

        if (PlayerPrefs.GetInt("no_ads") == 0)
        {
            ChartboostAd.Instance().LoadInterstitialAd(true);
        }
    }

    void Update()
    {
        // Mode logic runs only until the match ends and only while the main HUD counter is active,
        // so hiding that text pauses timers, bot scoring and bomb rounds.
        if (!finish && Text_point_number.gameObject.activeInHierarchy)
        {
            //Игровой финиш: выжить
            if (ModeGameSetting == ModeGame.WRECKING_MATCH_last_man_standing)
            {
                if (timer_hit > 0)
                {
                    timer_hit -= Time.deltaTime;
                    Text_timer_hit.text = "" + Mathf.Round(timer_hit);
                }
                if (timer_hit < 10)
                {
                    Text_timer_hit.color = Color.red;
                }
                else
                {
                    Text_timer_hit.color = Color.white;
                }
                // Running out of time sets the player's car HP to 0, so WRECKING_MATCH ranks the
                // player as 1 plus the cars still running; two bots alive gives place 3.
                if (timer_hit <= 0)
                {
                    weaponry_scr[0].Car_HP = 0;
                    WRECKING_MATCH();
                }
            }

            //Игровой финиш: набрать очки за обозванное время

            if (ModeGameSetting == ModeGame.STRUNT_SHOW_timer_cnountdown)
            {

                // Loads the next minute. Starting from 300, the first load leaves 240 and shows 4,
                // the next leaves 180 and shows 3, and so on down to 0, so the clock runs 4, 3, 2,
                // 1 and 0 minutes with 60 seconds each, five minutes in all.
                if (mm != mm_temp && timer_hit > 0)
                {

                    timer_hit = timer_hit - 60;
                    mm = Mathf.Round(timer_hit / 60);
                    ss = 60;
                    if (mm <= 0)
                    {
                        Text_timer_hit.color = Color.red;
                    }
                    else
                    {
                        Text_timer_hit.color = Color.white;
                    }
                    mm_temp = mm;
                }

                if (ss > 0)
                {
                    ss -= Time.deltaTime;
                }
                else
                {
                    // Forces the next frame to load the next minute, because mm then differs from
                    // mm_temp. With no minute left the time is up and the end check runs.
                    mm_temp = 99;
                    if (timer_hit <= 0) WRECKING_MATCH();
                }

                // Pads single-digit seconds with a zero, so 7.3 shows as 04:07; the minute is
                // always one digit after the fixed 0.
                if (ss > 9.5f)
                {
                    Text_timer_hit.text = "0" + mm + ":" + Mathf.Round(ss);
                }
                else
                {
                    Text_timer_hit.text = "0" + mm + ":0" + Mathf.Round(ss);
                }

                // Simulated bot score. With mode_win 2 the range is 240 to 459, and complexity 2
                // then turns a roll of 300 into 360; from 26 wins on, a fixed 700 to 1399 range is
                // used.
                if (timer_score_bot_add > 0)
                {
                    timer_score_bot_add -= Time.deltaTime;
                    if (timer_score_bot_add <= 0)
                    {
                        int score = 0;

                        if (mode_win < 26)
                        {
                            score = Random.Range(200 + mode_win * 20, 400 + mode_win * 30);
                            score += (int)(score * (game_complexity * 0.1f));
                        }
                        else
                        {
                            score = Random.Range(700, 1400);
                            score += (int)(score * (game_complexity * 0.1f));
                        }
                        // Goes through add_crash_point, so a bot score also re-sorts the table and
                        // runs the end check.
                        add_crash_point(id_bot_add_score, score);

                        id_bot_add_score++;
                        if (id_bot_add_score > 4)
                        {
                            id_bot_add_score = 1;
                        }

                        // The next bot score comes in 5 to 9 whole seconds.
                        timer_score_bot_add = Random.Range(5, 10);
                    }

                }

            }

            //Игровой финиш: набранные очки

            if (ModeGameSetting == ModeGame.STRUNT_SHOW_reach_target_score && timer_score_bot_add > 0)
            {

                timer_score_bot_add -= Time.deltaTime;
                if (timer_score_bot_add <= 0)
                {
                    // Same bot scheme with slower growth: mode_win 4 gives 220 to 719, and from 21
                    // wins on the range is 300 to 799.
                    int score = 0;

                    if (mode_win < 21)
                    {
                        score = Random.Range(200 + mode_win * 5, 700 + mode_win * 5);
                        score += (int)(score * (game_complexity * 0.1f));
                    }
                    else
                    {
                        score = Random.Range(300, 800);
                        score += (int)(score * (game_complexity * 0.1f));
                    }

                    add_crash_point(id_bot_add_score, score);

                    id_bot_add_score++;
                    if (id_bot_add_score > 4)
                    {
                        id_bot_add_score = 1;
                    }
                    timer_score_bot_add = Random.Range(5, 10);
                }


            }

            //Игровой финиш: доставить бомбу до пелета

            if (ModeGameSetting == ModeGame.PASS_THE_BOMB_3 ||
                ModeGameSetting == ModeGame.PASS_THE_BOMB_5 ||
                ModeGameSetting == ModeGame.PASS_THE_BOMB_10)
            {

                // Start of a round. A random car index from 0 to 4 gets the bomb, which is
                // parented to that car at its bomb point; the bomb's first child is shown only
                // when an AI car carries it, and the fuse resets to 45 s.
                if (!installing_bomb_player)
                {
                    int number_bot = Random.Range(0, 5);
                    weaponry_scr[number_bot].bomb = true;
                    weaponry_scr[number_bot].bomb_obj = bomb_pref;
                    bomb_pref.transform.position = weaponry_scr[number_bot].point_bomb.transform.position;
                    bomb_pref.transform.rotation = weaponry_scr[number_bot].point_bomb.transform.rotation;
                    bomb_pref.transform.SetParent(weaponry_scr[number_bot].transform);
                    bomb_pref.transform.GetChild(0).gameObject.SetActive(weaponry_scr[number_bot].AI_car);

                    weaponry_scr[number_bot].up_info_about_bomb = false;
                    timer_hit = 45;
                    // Turning the message text off and on re-enables it, so whatever runs when it
                    // is enabled runs again for each new message.
                    UI_elements_scr.text_info.gameObject.SetActive(false);
                    UI_elements_scr.text_info.gameObject.SetActive(true);
                    UI_elements_scr.text_info.color = Color.white;
                    UI_elements_scr.text_info.text = Localization.text_message[30] + " " + round_bomb;
                    installing_bomb_player = true;

                }
                else if (timer_hit > 0 && round_bomb <= round_bomb_total)
                {
                    timer_hit -= Time.deltaTime;
                    // Under 9.5 s the fuse turns red and gets a leading zero, so 7.4 shows as
                    // 00:07.
                    if (timer_hit > 9.5f)
                    {
                        Text_timer_hit.color = Color.white;
                        Text_timer_hit.text = "00:" + Mathf.Round(timer_hit);
                    }
                    else
                    {
                        Text_timer_hit.color = Color.red;
                        Text_timer_hit.text = "00:0" + Mathf.Round(timer_hit);
                    }

                    // Explosion: the first car found holding the bomb is destroyed and loses its
                    // pending round points, matched by car ID; a human carrier also sees how many
                    // points it lost.
                    if (timer_hit <= 0)
                    {
                        for (int i = 0; i < weaponry_scr.Length; i++)
                        {
                            if (weaponry_scr[i].bomb)
                            {
                                if (!weaponry_scr[i].AI_car)
                                {
                                    UI_elements_scr.text_info.gameObject.SetActive(false);
                                    UI_elements_scr.text_info.gameObject.SetActive(true);
                                    UI_elements_scr.text_info.color = Color.red;
                                    UI_elements_scr.text_info.text = "-" + score_player + " " + Localization.text_message[29];
                                }
                                weaponry_scr[i].Car_HP = 0;

                                for (int r = 0; r < player_info.Length; r++)
                                {
                                    if (player_info[r].id_car == weaponry_scr[i].id_car) handed_bomb_info[r] = 0;
                                }
                                weaponry_scr[i].bomb = false;
                                break;
                            }
                        }
                        StartCoroutine(end_round_bomb());
                    }
                }


            }

            //Игровой финиш: выбывание
            if (ModeGameSetting == ModeGame.RACE_knock_out_race)
            {
                // Once the flag drops, the human car's place is fixed and the match ends; the flag
                // is raised again so this runs a single time.
                if (!up_info_race)
                {
                    for (int i = 0; i < weaponry_scr.Length; i++)
                    {
                        if (!weaponry_scr[i].AI_car)
                        {
                            // id_player_sortie counts down as cars are eliminated, so the place is
                            // the number of cars still running.
                            number_player = id_player_sortie + 1;
                            finish = true;
                            WRECKING_MATCH();
                        }
                    }

                    up_info_race = true;
                }
            }

        }
    }

    IEnumerator end_round_bomb()
    {
        // One second after the explosion, passes each row's pending bomb points to add_crash_point
        // under that row's car ID, respawns every car and clears the pending points. In the bomb
        // modes add_crash_point leaves score_player alone, so only the table totals grow.
        yield return new WaitForSeconds(1.0f);
        for (int i = 0; i < weaponry_scr.Length; i++)
        {
            add_crash_point(player_info[i].id_car, handed_bomb_info[i]);
            StartCoroutine(weaponry_scr[i].resp());
            handed_bomb_info[i] = 0;
        }
        // The player's gain message shows only if the player's car survived the blast.
        if (weaponry_scr[0].Car_HP > 0)
        {
            UI_elements_scr.text_info.gameObject.SetActive(false);
            UI_elements_scr.text_info.gameObject.SetActive(true);
            UI_elements_scr.text_info.color = Color.green;
            UI_elements_scr.text_info.text = "+" + score_player + " " + Localization.text_message[28];
        }
        score_player = 0;

        // With 3 rounds, rounds 1 and 2 move on here and round 3 ends the match.
        if (round_bomb < round_bomb_total)
        {
            round_bomb++;
        }
        else
        {
            // For the final ranking score_player must hold the player's total points, found by car
            // ID.
            for (int i = 0; i < weaponry_scr.Length; i++)
            {
                if (id_car_select == player_info[i].id_car)
                {
                    score_player = player_info[i].points;
                }
            }
            finish = true;
            WRECKING_MATCH();
        }

        // A four-second pause, after which clearing installing_bomb_player lets Update place the
        // bomb for the next round.
        yield return new WaitForSeconds(4.0f);
        if (!finish)
        {
            installing_bomb_player = false;
            Text_point_number.text = score_player + "";
        }
    }

    /// <summary>
    /// Переход бомбы к игроку
    /// </summary>
    /// <param name="id_car"></param>
    /// <param name="handed"></param>
    public void add_handed_bomb(int id_car, int handed)
    {
        // Bomb points for the player show at once in the round score. The points of each matched
        // car, the player's included, are also held per row until end_round_bomb banks them.
        if (id_car == id_car_select)
        {
            score_player = score_player + handed;
            snd_add_score.Play();
        }

        for (int i = 0; i < player_info.Length; i++)
        {

            if (id_car == player_info[i].id_car)
            {
                handed_bomb_info[i] += handed;
                break;
            }
        }

        Text_point_number.text = score_player + "";
    }

    /// <summary>
    /// Друг с другом в кровяч
    /// </summary>
    /// <param name="id_car"></param>
    /// <param name="score"></param>
    public void add_crash_point(int id_car, int score)
    {
        // In the bomb modes (5 to 7) the player's score is kept by add_handed_bomb and
        // end_round_bomb, so it is not raised here.
        if (mode_game_id < 5 || mode_game_id > 7)
        {
            if (id_car == id_car_select)
            {
                score_player = score_player + score;
                snd_add_score.Play();
            }
        }

        // Adds to the first row with this car ID; an unknown ID changes no row.
        for (int i = 0; i < player_info.Length; i++)
        {
            if (id_car == player_info[i].id_car)
            {
                player_info[i].points += score;
                break;
            }
        }
        // Re-sorts by points and redraws, so from here on row indexes refer to ranks.
        text_progress_game_info();

        //Доабавление очков за прохождение кольца
        if (mode_game_id > 7)
        {
            for (int i = 0; i < player_info.Length; i++)
            {
                // For the player's own car the message shows score_player, set against four times
                // game_goal in mode 8.
                if (id_car == id_car_select)
                {
                    UI_elements_scr.text_info.gameObject.SetActive(false);
                    UI_elements_scr.text_info.gameObject.SetActive(true);

                    //Информация о проезде кольца
                    if (mode_game_id == 8)
                    {
                        UI_elements_scr.text_info.text = Localization.text_message[19] + " " + score_player + "/" + game_goal * 4;
                    }

                    if (mode_game_id == 9)
                    {
                        UI_elements_scr.text_info.text = Localization.text_message[19] + " " + score_player;
                    }

                }
            }

            //Выбывание кого попало из 5-ти сост
            for (int i = 0; i < player_info.Length; i++)
            {
                if (id_car == player_info[i].id_car && player_info[i].points % 4 == 0)
                {
                    if (i == id_player_sortie - 1)
                    {
                        for (int b = 0; b < weaponry_scr.Length; b++)
                        {
                            if (player_info[id_player_sortie].id_car == weaponry_scr[b].id_car)
                            {
                                weaponry_scr[b].Car_HP = 0;
                                Text_point_number.text = id_player_sortie + "/5";
                                id_player_sortie--;
                                // In the knock-out race a knocked-out player takes the place
                                // after the cars still running. When the count reaches 0, four
                                // cars are out and the survivor is placed first. The lap race
                                // only ends on its lap count.
                                if (mode_game_id == 9 && (id_player_sortie <= 0 || !weaponry_scr[b].AI_car))
                                {
                                    // With the counter now 0 and an AI car knocked out, the player
                                    // is first (0 + 1). If the player was in row 3 with the
                                    // counter now 2, the result is 2 + 2 = 4, behind the three
                                    // cars ahead.
                                    number_player = id_player_sortie + (weaponry_scr[b].AI_car ? 1 : 2);
                                    finish = true;
                                    WRECKING_MATCH();
                                }
                                break;
                            }
                        }

                        break;
                    }

                }
            }
        }
        // Every score change re-runs the mode's end check until the match ends.
        if (!finish) WRECKING_MATCH();
    }

    /// <summary>
    /// Добавить нанесенные повреждения
    /// </summary>
    /// <param name="damage"></param>
    public void add_damage_player(int damage)
    {
        // Damage dealt by the player accumulates for the whole match and feeds the money reward at
        // the finish.
        damage_player += damage;
        UI_elements_scr.Text_damage_player.gameObject.SetActive(false);
        UI_elements_scr.Text_damage_player.gameObject.SetActive(true);
        UI_elements_scr.Text_damage_player.text = Localization.text_message[9] + " " + damage_player;
    }

    private void text_progress_game_info()
    {
        // Sorting first makes row i hold the (i+1)th place.
        sort_by_points();


        for (int i = 0; i < Text_point_players.Length; i++)
        {
            //Подчеркивание игрока в списке
            if (id_car_select == player_info[i].id_car)
            {
                Text_name_players[i].color = Color.yellow;
            }
            else
            {
                Text_name_players[i].color = Color.white;
            }

            // In the knock-out race destroyed cars are greyed, looked up by car ID because the
            // weaponry order is unsorted.
            if (mode_game_id == 9)
            {
                for (int j = 0; j < weaponry_scr.Length; j++)
                {
                    if (player_info[i].id_car == weaponry_scr[j].id_car)
                    {
                        if (weaponry_scr[j].Car_HP <= 0)
                        {
                            Text_name_players[i].color = Color.grey;
                        }
                    }
                }
            }


            Text_name_players[i].text = (i + 1) + ". " + player_info[i].name;
            Text_point_players[i].text = "" + player_info[i].points;
        }
    }

    public void sort_by_points()
    {
        // Descending exchange sort: each row is compared with every later row and swapped when the
        // later one has more points, so row 0 ends with the highest total. Field values move
        // rather than row objects, and equal totals are not swapped with each other. Points 0,
        // 300, 100, 0, 0 become 300, 0, 100 after the first pass and 300, 100, 0 after the second.
        int temp = 0;
        string temp_string = "";
        int temp_id = 0;

        for (int i = 0; i < player_info.Length; i++)
        {
            for (int j = i + 1; j < player_info.Length; j++)
            {
                if (player_info[i].points < player_info[j].points)
                {
                    temp = player_info[i].points;
                    temp_string = player_info[i].name;
                    temp_id = player_info[i].id_car;

                    player_info[i].points = player_info[j].points;
                    player_info[j].points = temp;

                    player_info[i].name = player_info[j].name;
                    player_info[j].name = temp_string;

                    player_info[i].id_car = player_info[j].id_car;
                    player_info[j].id_car = temp_id;
                }
            }
        }
    }

    /// <summary>
    /// Run at the end of the beating
    /// </summary>
    public void WRECKING_MATCH()
    {
        // Called after score changes and timer events. Each mode first tests its end condition and
        // only updates the HUD until it holds. At the end, place runs from 1 to 5 and rating is (5
        // − place) × 5, so first gets 20 and fifth gets 0.
        int points_rating = 0;
        int money_end = 0;

        //Игровой финиш: набранные очки
        if (ModeGameSetting == ModeGame.WRECKING_MATCH_deathmarch)
        {
            Text_point_number.text = score_player + "/" + game_goal;
            number_player = 5;
            // Deathmarch ends when any row reaches game_goal. Place is 5 minus the rows with fewer
            // points than score_player, so beating three cars gives place 2. Money is damage × 10
            // + score × 100, so 40 damage and 12 points give 1600.
            for (int i = 0; i < player_info.Length; i++)
            {
                if (player_info[i].points >= game_goal)
                {
                    for (int j = 0; j < player_info.Length; j++)
                    {
                        if (score_player > player_info[j].points)
                        {
                            number_player--;
                        }
                    }

                    UI_elements_scr.Text_points.text = "" + damage_player;
                    points_rating = (5 - number_player) * 5;
                    money_end = damage_player * 10 + score_player * 100;
                    UI_elements_scr.text_reward_rating.text = "" + points_rating;
                    UI_elements_scr.text_reward_money.text = "" + money_end;

                    // A first place increments this mode's saved win count, the value Start reads
                    // into mode_win.
                    if (number_player == 1)
                    {
                        int mode_game_win = PlayerPrefs.GetInt("mode_game_win_" + (int)ModeGameSetting);
                        mode_game_win = mode_game_win + 1;
                        PlayerPrefs.SetInt("mode_game_win_" + (int)ModeGameSetting, mode_game_win);
                    }
                    text_player_number_finish.text = Localization.text_message[15] + "№ " + number_player;
                    StartCoroutine(finish_race());

                    finish = true;
                    break;
                }
            }
        }

        //Игровой финиш: выжить
        if (ModeGameSetting == ModeGame.WRECKING_MATCH_last_man_standing)
        {
            // While the player's car lives, destroyed cars are taken from 5 one by one; reaching 1
            // means the other four are gone and the player wins. Otherwise number_player ends as
            // the count of cars still running, which the HUD shows.
            number_player = 5;
            for (int i = 0; i < player_info.Length; i++)
            {
                if (weaponry_scr[0].Car_HP > 0)
                {
                    if (weaponry_scr[i].Car_HP <= 0)
                    {
                        number_player--;
                    }

                    if (number_player <= 1)
                    {
                        StartCoroutine(finish_race());

                        int mode_game_win = PlayerPrefs.GetInt("mode_game_win_" + (int)ModeGameSetting);
                        mode_game_win = mode_game_win + 1;
                        PlayerPrefs.SetInt("mode_game_win_" + (int)ModeGameSetting, mode_game_win);
                        finish = true;
                        break;
                    }
                }
                else
                {
                    // Player destroyed: place is 1 plus the cars still running, so two survivors
                    // give place 3.
                    number_player = 1;
                    for (int j = 0; j < player_info.Length; j++)
                    {
                        if (weaponry_scr[j].Car_HP > 0)
                        {
                            number_player++;
                        }
                    }

                    StartCoroutine(finish_race());
                    finish = true;
                    break;


                }
            }
            if (finish)
            {
                text_player_number_finish.text = Localization.text_message[15] + "№ " + number_player;
                UI_elements_scr.Text_points.text = "" + damage_player;
                points_rating = (5 - number_player) * 5;
                // 5000 / place adds a place bonus: 5000 for first, 2500 for second, 1000 for
                // fifth.
                money_end = damage_player * 10 + score_player * 100 + 5000 / number_player;
                UI_elements_scr.text_reward_rating.text = "" + points_rating;
                UI_elements_scr.text_reward_money.text = "" + money_end;
            }

            Text_point_number.text = number_player + "/5";
        }

        //Игровой финиш: наибольшее количество очков за наименьшее время
        if (ModeGameSetting == ModeGame.WRECKING_MATCH_wrecks_in_advansed)
        {
            // Lead is score_player minus the best other car's points, shown green when ahead and
            // red when behind. A lead of game_goal wins; a deficit of game_goal loses, with place
            // set by the other cars below the player. With goal 500, player 300 and others 850,
            // 400, 200, 100, the lead is −550, a loss in place 3.
            number_player = 5;
            int points_per_match = 0;
            int points_best_other_car = 0;
            for (int i = 0; i < player_info.Length; i++)
            {
                if (id_car_select != player_info[i].id_car)
                {
                    if (points_best_other_car < player_info[i].points)
                    {
                        points_best_other_car = player_info[i].points;
                    }
                }
            }

            points_per_match = score_player - points_best_other_car;
            if (points_per_match >= 0)
            {
                Text_point_number.color = Color.green;
                Text_point_number.text = "+" + points_per_match + "/" + game_goal;
            }
            else
            {
                Text_point_number.color = Color.red;
                Text_point_number.text = points_per_match + "/" + game_goal;
            }



            if (points_per_match >= game_goal)
            {
                number_player = 1;
                StartCoroutine(finish_race());

                int mode_game_win = PlayerPrefs.GetInt("mode_game_win_" + (int)ModeGameSetting);
                mode_game_win = mode_game_win + 1;
                PlayerPrefs.SetInt("mode_game_win_" + (int)ModeGameSetting, mode_game_win);

                finish = true;

            }

            if (points_per_match <= -game_goal)
            {
                for (int j = 0; j < player_info.Length; j++)
                {
                    if (id_car_select != player_info[j].id_car)
                    {
                        if (score_player > player_info[j].points)
                        {
                            number_player--;
                        }
                    }

                }
                StartCoroutine(finish_race());
                finish = true;
            }

            if (finish)
            {

                text_player_number_finish.text = Localization.text_message[15] + "№ " + number_player;
                UI_elements_scr.Text_points.text = "" + damage_player;
                points_rating = (5 - number_player) * 5;
                money_end = damage_player * 10 + score_player * 100 + 5000 / number_player;
                UI_elements_scr.text_reward_rating.text = "" + points_rating;
                UI_elements_scr.text_reward_money.text = "" + money_end;
            }

        }

        //Игровой финиш: набрать очки за обозванное время
        if (ModeGameSetting == ModeGame.STRUNT_SHOW_timer_cnountdown)
        {
            number_player = 5;
            // Ends only when no clock time is left to load and the last minute's seconds have run
            // out; money here is simply score plus damage.
            if (timer_hit <= 0 && ss <= 0)
            {
                for (int i = 0; i < player_info.Length; i++)
                {
                    if (score_player > player_info[i].points)
                    {
                        number_player--;
                    }
                }

                finish = true;
            }
            if (finish)
            {
                UI_elements_scr.Text_points.text = "" + damage_player;
                points_rating = (5 - number_player) * 5;
                money_end = score_player + damage_player;
                UI_elements_scr.text_reward_rating.text = "" + points_rating;
                UI_elements_scr.text_reward_money.text = "" + money_end;

                if (number_player == 1)
                {
                    int mode_game_win = PlayerPrefs.GetInt("mode_game_win_" + (int)ModeGameSetting);
                    mode_game_win = mode_game_win + 1;
                    PlayerPrefs.SetInt("mode_game_win_" + (int)ModeGameSetting, mode_game_win);
                }
                text_player_number_finish.text = Localization.text_message[15] + "№ " + number_player;
                StartCoroutine(finish_race());
            }

            Text_point_number.text = score_player + "";
        }
        //Игровой финиш: набранные очки
        if (ModeGameSetting == ModeGame.STRUNT_SHOW_reach_target_score)
        {
            number_player = 5;

            for (int i = 0; i < player_info.Length; i++)
            {
                // Ends when any row reaches game_goal and is placed as in the deathmarch; money is
                // score plus damage.
                if (player_info[i].points >= game_goal)
                {
                    for (int j = 0; j < player_info.Length; j++)
                    {
                        if (score_player > player_info[j].points)
                        {
                            number_player--;
                        }
                    }

                    UI_elements_scr.Text_points.text = "" + damage_player;
                    points_rating = (5 - number_player) * 5;
                    money_end = score_player + damage_player;
                    UI_elements_scr.text_reward_rating.text = "" + points_rating;
                    UI_elements_scr.text_reward_money.text = "" + money_end;

                    if (number_player == 1)
                    {
                        int mode_game_win = PlayerPrefs.GetInt("mode_game_win_" + (int)ModeGameSetting);
                        mode_game_win = mode_game_win + 1;
                        PlayerPrefs.SetInt("mode_game_win_" + (int)ModeGameSetting, mode_game_win);
                    }
                    text_player_number_finish.text = Localization.text_message[15] + "№ " + number_player;
                    StartCoroutine(finish_race());

                    finish = true;
                    break;
                }
            }

            Text_point_number.text = score_player + "/" + game_goal;

        }

        //Игровой финиш доставить бомбу до пелета
        if (ModeGameSetting == ModeGame.PASS_THE_BOMB_3 ||
            ModeGameSetting == ModeGame.PASS_THE_BOMB_5 ||
            ModeGameSetting == ModeGame.PASS_THE_BOMB_10)
        {
            // Runs only on the call from end_round_bomb's last round, where finish is already set.
            // A player with 500 against 800, 300, 200 and 100 beats three cars for place 2, and
            // money is damage × 5 + score × 100 + 750.
            if (round_bomb >= round_bomb_total && finish)
            {
                number_player = 5;

                for (int i = 0; i < player_info.Length; i++)
                {
                    if (score_player > player_info[i].points)
                    {
                        number_player--;
                    }

                }
                UI_elements_scr.Text_points.text = "" + damage_player;
                points_rating = (5 - number_player) * 5;
                money_end = damage_player * 5 + score_player * 100 + (5 - number_player) * 250;
                UI_elements_scr.text_reward_rating.text = "" + points_rating;
                UI_elements_scr.text_reward_money.text = "" + money_end;

                if (number_player == 1)
                {
                    int mode_game_win = PlayerPrefs.GetInt("mode_game_win_" + (int)ModeGameSetting);
                    mode_game_win = mode_game_win + 1;
                    PlayerPrefs.SetInt("mode_game_win_" + (int)ModeGameSetting, mode_game_win);
                }
                text_player_number_finish.text = Localization.text_message[15] + "№ " + number_player;
                StartCoroutine(finish_race());
            }
        }

        //Игровой финиш: пересечь линию финиша 4 круга
        if (ModeGameSetting == ModeGame.RACE_lap)
        {
            // Finishing needs four times game_goal points; with goal 2 that is 8.
            Text_point_number.text = score_player + "/" + game_goal * 4;
            if (!finish)
            {
                number_player = 0;
                for (int i = 0; i < player_info.Length; i++)
                {
                    // Counts the cars at or past the lap goal in the sorted rows until the
                    // player's own row is reached.
                    if (player_info[i].points >= game_goal * 4)
                    {
                        number_player++;
                        if (player_info[i].id_car == id_car_select)
                        {
                            text_player_number_finish.text = Localization.text_message[15] + "№ " + number_player;
                            finish = true;
                            StartCoroutine(finish_race());
                            break;

                        }
                    }
                }
            }

            if (finish)
            {
                if (number_player == 1)
                {
                    int mode_game_win = PlayerPrefs.GetInt("mode_game_win_" + (int)ModeGameSetting);
                    mode_game_win = mode_game_win + 1;
                    PlayerPrefs.SetInt("mode_game_win_" + (int)ModeGameSetting, mode_game_win);
                }
                UI_elements_scr.Text_points.text = "" + damage_player;
                points_rating = (5 - number_player) * 5;
                // A place bonus of 1250 per car beaten gives first 5000 on top of damage × 5.
                money_end = damage_player * 5 + (5 - number_player) * 1250;
                UI_elements_scr.text_reward_rating.text = "" + points_rating;
                UI_elements_scr.text_reward_money.text = "" + money_end;
            }
        }

        //Игровой финиш: выбывание
        if (ModeGameSetting == ModeGame.RACE_knock_out_race && finish)
        {
            // number_player was set by the caller, Update or add_crash_point, before finish was
            // raised.
            text_player_number_finish.text = Localization.text_message[15] + "№ " + number_player;
            if (number_player == 1)
            {
                int mode_game_win = PlayerPrefs.GetInt("mode_game_win_" + (int)ModeGameSetting);
                mode_game_win = mode_game_win + 1;
                PlayerPrefs.SetInt("mode_game_win_" + (int)ModeGameSetting, mode_game_win);
            }
            UI_elements_scr.Text_points.text = "" + damage_player;
            points_rating = (5 - number_player) * 5;
            money_end = damage_player * 5 + (5 - number_player) * 1250;
            UI_elements_scr.text_reward_rating.text = "" + points_rating;
            UI_elements_scr.text_reward_money.text = "" + money_end;
            StartCoroutine(finish_race());
        }

        //Информация о конце игры и отображение результата
        if (finish)
        {
            // A finish below first place shows the preloaded interstitial unless ads are turned
            // off.
            if (number_player > 1)
            {
                if (PlayerPrefs.GetInt("no_ads") == 0)
                {
                    ChartboostAd.Instance().ShowInterstitialAd();


                }

            }

            // Copies the sorted table into the result screen, one child per row, with the player's
            // row in green.
            for (int i = 0; i < player_info.Length; i++)
            {

                UI_elements_scr.obj_PLAYER.transform.GetChild(i).GetComponent<Text>().text = Text_name_players[i].text;
                UI_elements_scr.obj_DAMAGE.transform.GetChild(i).GetComponent<Text>().text = Text_point_players[i].text;
                if (id_car_select == player_info[i].id_car)
                {
                    UI_elements_scr.obj_PLAYER.transform.GetChild(i).GetComponent<Text>().color = Color.green;
                    UI_elements_scr.obj_DAMAGE.transform.GetChild(i).GetComponent<Text>().color = Color.green;
                }
            }

            // Money and rating are added to the saved totals rather than replacing them.
            int player_money_end = PlayerPrefs.GetInt("player_money");
            int player_points_rating_end = PlayerPrefs.GetInt("player_points_rating");
            player_money_end = player_money_end + money_end;
            player_points_rating_end = player_points_rating_end + points_rating;

            PlayerPrefs.SetInt("player_money", player_money_end);
            PlayerPrefs.SetInt("player_points_rating", player_points_rating_end);
        }
    }

    /// <summary>
    /// финиш гонок
    /// </summary>
    /// <returns></returns>
    IEnumerator finish_race()
    {
        // Delays UI_elements.finish_race by one second after the match ends.
        yield return new WaitForSeconds(1.0f);
        UI_elements_scr.finish_race();
    }

    /// <summary>
    /// Values are 0 to 9 in declaration order; the saved mode_game number, the per-mode win keys
    /// and the raw checks against 5 to 9 all rely on that order.
    /// </summary>
    public enum ModeGame
    {
        //WRECKING MATCH - BEAT WINS
        /// <summary>
        /// БИТВА УНИЧТОЖЕНИЕ - МАРШ-БРОСОК СМЕРТИ
        /// </summary>
        WRECKING_MATCH_deathmarch,
        /// <summary>
        /// БИТВА УНИЧТОЖЕНИЕ - В3DESTROY ВЫЖИТЬ
        /// </summary>
        WRECKING_MATCH_last_man_standing,
        /// <summary>
        /// БИТВА УНИЧТОЖЕНИЕ - Разрушения СПРИНТ НА КОД
        /// </summary>
        WRECKING_MATCH_wrecks_in_advansed,

        //STUNT SHOW
        /// <summary>
        /// ТРЮК ШОУ - ТАЙМЕР ОБРАТНОГО ОТСЧЕТА
        /// </summary>
        STRUNT_SHOW_timer_cnountdown,
        /// <summary>
        /// ТРЮК ШВОУ - ДОСТИЧЬ ЦЕЛЕВОГО БАЛЛА
        /// </summary>
        STRUNT_SHOW_reach_target_score,

        //PASS THE BOMB
        /// <summary>
        /// Передать бомбу, 3 раза
        /// </summary>
        PASS_THE_BOMB_3,
        /// <summary>
        /// Передать бомбу, 5 раз
        /// </summary>
        PASS_THE_BOMB_5,
        /// <summary>
        /// Передать бомбу, 10 раз
        /// </summary>
        PASS_THE_BOMB_10,

        //RACE
        /// <summary>
        /// Гонка - минуя 4 круга
        /// </summary>
        RACE_lap,
        /// <summary>
        /// Гонка - выбывание каждый 1-й
        /// </summary>
        RACE_knock_out_race,
    }
}
