/*
 * Loads the game's localized UI strings into static string arrays that other scripts read by fixed
 * index. Awake allocates the arrays and reads the saved language index from PlayerPrefs. It then
 * switches SmartLocalization's LanguageManager to the matching code in langs, and select_lang
 * fills every slot by key. change_lang does the same for a new index and saves it, so the choice
 * is used again on the next Awake. Because the arrays are static, scripts in any scene can read
 * them once an instance of this component has awoken.
 */
using UnityEngine;
using SmartLocalization;

public class Localization : MonoBehaviour {

    /// <summary>
    /// Language codes passed to LanguageManager.ChangeLanguage. An entry's position is the number
    /// saved under the "language" key, so valid indices run from 0 to 11 and any other saved value
    /// throws IndexOutOfRangeException. Reordering entries changes which language an already saved
    /// index selects.
    /// </summary>
    public string[] langs = { "en", "ru", "ja", "ko", "pt", "zh-CN", "fr", "de", "es", "id", "it", "tr"};
    /// <summary>
    /// Saved language index read in Awake. change_lang does not update it and uses its own argument
    /// directly.
    /// </summary>
    int language;

    /// <summary>
    /// Shared text tables, one per screen or feature. Readers index them with fixed numbers, so an
    /// entry's position is part of its meaning: append new strings at the end rather than inserting
    /// them.
    /// </summary>
    public static string[] text_menu_button;
    public static string[] text_button_options;
    public static string[] text_button_select_car;
    public static string[] text_color_car;
    public static string[] text_game_mode_name;
    public static string[] text_game_goal;
    public static string[] text_message;
    public static string[] text_rate_us;
    public static string[] text_show_tricks;

    void Awake()
    {
        // Each size must be one more than the highest index assigned in select_lang; text_message
        // is filled up to index 32, so it needs 33 slots. A larger size leaves null slots, and a
        // smaller one throws while filling. Every Localization that awakes assigns fresh arrays to
        // these static fields.
        text_menu_button = new string[9];
        text_button_options = new string[24];
        text_button_select_car = new string[17];
        text_color_car = new string[2];
        text_game_mode_name = new string[17];
        text_game_goal = new string[9];
        text_message = new string[33];
        text_rate_us = new string[3];
        text_show_tricks = new string[5];

        // PlayerPrefs.GetInt returns 0 when the key was never saved, so a first launch selects
        // langs[0].
        language = PlayerPrefs.GetInt("language");

        // The language must be switched before select_lang runs, because GetTextValue returns text
        // from the currently loaded language.
        SmartLocalization.LanguageManager.Instance.ChangeLanguage(langs[language]);
        select_lang();
    }

    /// <summary>
    /// Takes an index into langs, switches the language, saves the choice for the next Awake and
    /// refills all arrays. Only the arrays change here; text already shown keeps its old value
    /// until its script reads the arrays again.
    /// </summary>
    public void change_lang(int lang) {
        SmartLocalization.LanguageManager.Instance.ChangeLanguage(langs[lang]);
        PlayerPrefs.SetInt("language", lang);
        select_lang();
    }
  
    /// <summary>
    /// Looks up each key once in the current language and stores the result in its slot. The arrays
    /// must already be allocated by Awake; called before that, the first assignment throws
    /// NullReferenceException.
    /// </summary>
    public void select_lang()
    {
        #region of menu
        // Main menu: play, options and more-games buttons (0–2), purchase texts (3–5), player name
        // (6), restore purchases (7) and a description (8).
        text_menu_button[0] = LanguageManager.Instance.GetTextValue("button_play");
        text_menu_button[1] = LanguageManager.Instance.GetTextValue("button_options");
        text_menu_button[2] = LanguageManager.Instance.GetTextValue("button_more_game");
        text_menu_button[3] = LanguageManager.Instance.GetTextValue("text_price_info");
        text_menu_button[4] = LanguageManager.Instance.GetTextValue("text_buy_car");
        text_menu_button[5] = LanguageManager.Instance.GetTextValue("text_price_info_ok");
        text_menu_button[6] = LanguageManager.Instance.GetTextValue("text_name_player");
        text_menu_button[7] = LanguageManager.Instance.GetTextValue("text_restore_purchases");
        text_menu_button[8] = LanguageManager.Instance.GetTextValue("text_description");
        #endregion

        #region of Options
        // Options panel: the four section buttons and close (0–4), then the game settings labels
        // (5–8).
        text_button_options[0] = LanguageManager.Instance.GetTextValue("button_options_game_settings");
        text_button_options[1] = LanguageManager.Instance.GetTextValue("button_options_sound");
        text_button_options[2] = LanguageManager.Instance.GetTextValue("button_options_control");
        text_button_options[3] = LanguageManager.Instance.GetTextValue("button_options_graphic");
        text_button_options[4] = LanguageManager.Instance.GetTextValue("button_close"); 
        text_button_options[5] = LanguageManager.Instance.GetTextValue("text_setting_select_language"); 
        text_button_options[6] = LanguageManager.Instance.GetTextValue("text_setting_game_complexity"); 
        text_button_options[7] = LanguageManager.Instance.GetTextValue("text_setting_show_weapon");
        text_button_options[8] = LanguageManager.Instance.GetTextValue("text_setting_show_radar");
        // Difficulty choices 9–11 and the on/off pair 12–13 are the values shown next to the
        // settings labelled above.
        text_button_options[9] = LanguageManager.Instance.GetTextValue("text_setting_complexity_Easy");
        text_button_options[10] = LanguageManager.Instance.GetTextValue("text_setting_complexity_hard");
        text_button_options[11] = LanguageManager.Instance.GetTextValue("text_setting_complexity_very_hard");
        text_button_options[12] = LanguageManager.Instance.GetTextValue("text_on");
        text_button_options[13] = LanguageManager.Instance.GetTextValue("text_off"); 
        // Sound volume label, then the three control scheme names 15–17.
        text_button_options[14] = LanguageManager.Instance.GetTextValue("text_sound_volume"); 
        text_button_options[15] = LanguageManager.Instance.GetTextValue("text_control_button"); 
        text_button_options[16] = LanguageManager.Instance.GetTextValue("text_control_whell"); 
        text_button_options[17] = LanguageManager.Instance.GetTextValue("text_control_accel");
        // Graphics section: quality, shadow and damage labels 18–20, then the three quality levels
        // 21–23, lowest first.
        text_button_options[18] = LanguageManager.Instance.GetTextValue("text_quality_graphics");
        text_button_options[19] = LanguageManager.Instance.GetTextValue("text_shadow");
        text_button_options[20] = LanguageManager.Instance.GetTextValue("text_damages");
        text_button_options[21] = LanguageManager.Instance.GetTextValue("text_quality_graphics_low");
        text_button_options[22] = LanguageManager.Instance.GetTextValue("text_quality_graphics_medium");
        text_button_options[23] = LanguageManager.Instance.GetTextValue("text_quality_graphics_best");
        #endregion

        #region of Select car
        // Car selection screen: navigation buttons 0–1, the four car parameter labels 2–5 and the
        // tuning headings 6–7.
        text_button_select_car[0] = LanguageManager.Instance.GetTextValue("select_car_button_back"); 
        text_button_select_car[1] = LanguageManager.Instance.GetTextValue("select_car_button_continue"); 
        text_button_select_car[2] = LanguageManager.Instance.GetTextValue("select_car_parameters_max_speed");
        text_button_select_car[3] = LanguageManager.Instance.GetTextValue("select_car_parameters_acceleration");
        text_button_select_car[4] = LanguageManager.Instance.GetTextValue("select_car_parameters_damage");
        text_button_select_car[5] = LanguageManager.Instance.GetTextValue("select_car_parameters_armor");
        text_button_select_car[6] = LanguageManager.Instance.GetTextValue("select_car_text_tuning");
        text_button_select_car[7] = LanguageManager.Instance.GetTextValue("select_car_text_car_tuning");
        // Upgrade names 8–15, followed by the shared label for an improved part at 16.
        text_button_select_car[8] = LanguageManager.Instance.GetTextValue("select_car_text_transmission");
        text_button_select_car[9] = LanguageManager.Instance.GetTextValue("select_car_text_engine");
        text_button_select_car[10] = LanguageManager.Instance.GetTextValue("select_car_text_wheel");
        text_button_select_car[11] = LanguageManager.Instance.GetTextValue("select_car_text_fuel");
        text_button_select_car[12] = LanguageManager.Instance.GetTextValue("select_car_text_flare_gun");
        text_button_select_car[13] = LanguageManager.Instance.GetTextValue("select_car_text_machine_gun");
        text_button_select_car[14] = LanguageManager.Instance.GetTextValue("select_car_text_frame_strengthening");
        text_button_select_car[15] = LanguageManager.Instance.GetTextValue("select_car_text_protective_grating");
        text_button_select_car[16] = LanguageManager.Instance.GetTextValue("text_improved");
        #endregion

        #region of select color car
        // Colour picker: button text (0) and heading (1).
        text_color_car[0] = LanguageManager.Instance.GetTextValue("text_button_car_color");
        text_color_car[1] = LanguageManager.Instance.GetTextValue("text_car_color");
        #endregion

        #region of name game mode and setting game mode
        // Mode names 0–3 in the order derby, trick, bomb, race; 4–5 are the headings of the mode
        // and settings panels.
        text_game_mode_name[0] = LanguageManager.Instance.GetTextValue("text_game_mode_name_derby"); 
        text_game_mode_name[1] = LanguageManager.Instance.GetTextValue("text_game_mode_name_trick"); 
        text_game_mode_name[2] = LanguageManager.Instance.GetTextValue("text_game_mode_name_bomb"); 
        text_game_mode_name[3] = LanguageManager.Instance.GetTextValue("text_game_mode_name_race"); 
        text_game_mode_name[4] = LanguageManager.Instance.GetTextValue("text_game_mode"); 
        text_game_mode_name[5] = LanguageManager.Instance.GetTextValue("text_mode_setting_name"); 
        // Variants of each mode, grouped in the same order: derby 6–8, trick 9–10, bomb 11–12,
        // race 13–14. Keys with a capital T, such as those at 15 and 16, are looked up exactly as
        // written.
        text_game_mode_name[6] = LanguageManager.Instance.GetTextValue("text_mode_derby_deathmatch"); 
        text_game_mode_name[7] = LanguageManager.Instance.GetTextValue("text_mode_derby_last_man_standing"); 
        text_game_mode_name[8] = LanguageManager.Instance.GetTextValue("text_mode_derby_wrecks_in_advance");
        text_game_mode_name[9] = LanguageManager.Instance.GetTextValue("text_mode_trick_timer_countdown");
        text_game_mode_name[10] = LanguageManager.Instance.GetTextValue("text_mode_trick_reach_target_score");
        text_game_mode_name[11] = LanguageManager.Instance.GetTextValue("text_mode_bomb_rounds_3"); 
        text_game_mode_name[12] = LanguageManager.Instance.GetTextValue("text_mode_bomb_rounds"); 
        text_game_mode_name[13] = LanguageManager.Instance.GetTextValue("text_mode_race_lap_race"); 
        text_game_mode_name[14] = LanguageManager.Instance.GetTextValue("text_mode_race_knock_out_race"); 
        text_game_mode_name[15] = LanguageManager.Instance.GetTextValue("Text_level_game_mode");
        text_game_mode_name[16] = LanguageManager.Instance.GetTextValue("Text_number_win");
        #endregion

        #region of game_goal
        // Goal descriptions per mode: derby 0–2, trick 3–4, bomb 5, race 6–7, plus a generic
        // heading at 8.
        text_game_goal[0] = LanguageManager.Instance.GetTextValue("text_game_goal_death_match_1");
        text_game_goal[1] = LanguageManager.Instance.GetTextValue("text_game_goal_death_match_2");
        text_game_goal[2] = LanguageManager.Instance.GetTextValue("text_game_goal_death_match_3");
        text_game_goal[3] = LanguageManager.Instance.GetTextValue("text_game_goal_trick_1");
        text_game_goal[4] = LanguageManager.Instance.GetTextValue("text_game_goal_trick_2");
        text_game_goal[5] = LanguageManager.Instance.GetTextValue("text_game_goal_bomb");
        text_game_goal[6] = LanguageManager.Instance.GetTextValue("text_game_goal_race_1");
        text_game_goal[7] = LanguageManager.Instance.GetTextValue("text_game_goal_race_2"); 
        text_game_goal[8] = LanguageManager.Instance.GetTextValue("text_game_goal");
        #endregion

        #region of message
        // Messages, in groups: collision and destruction notices 0–5, pause panel 6–7, finish
        // screen 8–21, camera settings 22–25, and timer and bomb round texts 26–32.
        text_message[0] = LanguageManager.Instance.GetTextValue("text_message_frontal_collision"); 
        text_message[1] = LanguageManager.Instance.GetTextValue("text_message_rear_battering_ram"); 
        text_message[2] = LanguageManager.Instance.GetTextValue("text_message_lateral_collision"); 
        text_message[3] = LanguageManager.Instance.GetTextValue("text_message_strong_lateral_collision"); 
        text_message[4] = LanguageManager.Instance.GetTextValue("text_message_rocket_strike"); 
        text_message[5] = LanguageManager.Instance.GetTextValue("text_message_destroyed");
        text_message[6] = LanguageManager.Instance.GetTextValue("Text_click_to_continue");
        text_message[7] = LanguageManager.Instance.GetTextValue("Text_info_paused_panel");
        text_message[8] = LanguageManager.Instance.GetTextValue("Text_finish");
        text_message[9] = LanguageManager.Instance.GetTextValue("Text_damage_player");
        text_message[10] = LanguageManager.Instance.GetTextValue("Text_goal_game");
        text_message[11] = LanguageManager.Instance.GetTextValue("Text_no_weapon");
        text_message[12] = LanguageManager.Instance.GetTextValue("Text_button_finish_continue");
        text_message[13] = LanguageManager.Instance.GetTextValue("Text_button_finish_options");
        text_message[14] = LanguageManager.Instance.GetTextValue("Text_button_finish_quit");
        text_message[15] = LanguageManager.Instance.GetTextValue("text_finish_PLACE");
        text_message[16] = LanguageManager.Instance.GetTextValue("text_finish_PLAYER");
        text_message[17] = LanguageManager.Instance.GetTextValue("text_finish_attainment_1");
        text_message[18] = LanguageManager.Instance.GetTextValue("text_finish_attainment_2");
        text_message[19] = LanguageManager.Instance.GetTextValue("text_finish_attainment_3");
        text_message[20] = LanguageManager.Instance.GetTextValue("text_finish_attainment_4");
        text_message[21] = LanguageManager.Instance.GetTextValue("text_finish_damage");
        // Camera settings panel: heading, distance and height labels, and the restore-defaults
        // button at 25.
        text_message[22] = LanguageManager.Instance.GetTextValue("Text_camera_setting");
        text_message[23] = LanguageManager.Instance.GetTextValue("Text_camera_setting_dist");
        text_message[24] = LanguageManager.Instance.GetTextValue("Text_camera_setting_height");
        text_message[25] = LanguageManager.Instance.GetTextValue("Text_finish_setting_default"); 
        // Race and bomb timers, bomb score gain and loss, and the round counter; 31–32 are the
        // prompts for passing and taking the bomb.
        text_message[26] = LanguageManager.Instance.GetTextValue("Text_time_race"); 
        text_message[27] = LanguageManager.Instance.GetTextValue("Text_timer_bomb");  
        text_message[28] = LanguageManager.Instance.GetTextValue("Text_bomb_add_score");
        text_message[29] = LanguageManager.Instance.GetTextValue("Text_bomb_loss_score");
        text_message[30] = LanguageManager.Instance.GetTextValue("Text_bomb_current_round");
        text_message[31] = LanguageManager.Instance.GetTextValue("pass_the_bomb");
        text_message[32] = LanguageManager.Instance.GetTextValue("take_the_bomb");
        #endregion

        #region of rate us
        // Rate-us dialog: title, request and thanks.
        text_rate_us[0] = LanguageManager.Instance.GetTextValue("TextRateUs");
        text_rate_us[1] = LanguageManager.Instance.GetTextValue("Text_please_rate_us");
        text_rate_us[2] = LanguageManager.Instance.GetTextValue("Text_thank_you");
        #endregion

        #region of tricks
        // Trick overlay words. Show_tricks copies indices 0–4 into its own fields in Start in this
        // order, so these slots must keep their meaning.
        text_show_tricks[0] = LanguageManager.Instance.GetTextValue("text_show_tricks");
        text_show_tricks[1] = LanguageManager.Instance.GetTextValue("text_show_tricks_jump");
        text_show_tricks[2] = LanguageManager.Instance.GetTextValue("text_show_tricks_landing");
        text_show_tricks[3] = LanguageManager.Instance.GetTextValue("text_show_tricks_combo");
        text_show_tricks[4] = LanguageManager.Instance.GetTextValue("text_show_tricks_coup");
        #endregion
    }
}
