/*
 * Runs the main menu scene. It keeps the player's progress, settings, owned cars, upgrade levels
 * and chosen game mode in PlayerPrefs, and reads most of them back every frame. UI buttons call
 * the public handlers, which mostly write PlayerPrefs or set flags and sentinel values. Update
 * then turns that state into the visible result: counters, camera position, the shown car and its
 * stat bars, weapon models and purchase prices. The value 99 in id_car_select_temp forces Update
 * to reload the shown car, and 99 in id_buy_item or id_buy_color means no purchase is pending.
 * Before start_race loads a track scene, the chosen car stats, game mode and goal are written to
 * PlayerPrefs.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;

/// <summary>
/// Expects to sit on the object that serves as the menu camera, because Start takes this
/// component's own transform as camera_obj. It also expects a Localization component on the same
/// object and an AudioSource on its first child.
/// </summary>
public class menu : MonoBehaviour {

    /// <summary>
    /// Update shows this confirm button only while the name input field holds text, so an empty
    /// name cannot be confirmed.
    /// </summary>
    public GameObject Button_name_player_ok;
    /// <summary>
    /// Start opens this panel when no player name is saved yet.
    /// </summary>
    public GameObject Panel_enter_name_player;
    /// <summary>
    /// Holds the main menu buttons. Update hides it while options or car selection is open. The
    /// name panel also hides it when the input is emptied, and button_options(4) or
    /// save_name_player bring it back.
    /// </summary>
    public GameObject button_pred_menu;
    public GameObject panel_options;
    public GameObject panel_select_mode;
    public GameObject Panel_shop;
    /// <summary>
    /// Update moves the camera toward one of these anchors: 0 for the main menu, 1 for car
    /// selection, 2 for tuning and colour. The array must therefore hold at least three entries.
    /// </summary>
    public Transform[] point_cam;
    /// <summary>
    /// Set while the colour panel is open. select_mode(99) also sets it, so the camera stays at
    /// anchor 2 during mode selection.
    /// </summary>
    [HideInInspector]
    public bool car_color;
    /// <summary>
    /// Toggled by UP_car(0) while the tuning panel is open. It sends the camera to anchor 2 and
    /// hides the next and back buttons.
    /// </summary>
    [HideInInspector]
    public bool car_upgrades;
    /// <summary>
    /// Set by menu_button(0). Update reacts by hiding the main menu and showing the car selection
    /// interface.
    /// </summary>
    [HideInInspector]
    public bool select_car;
    /// <summary>
    /// While true, Update opens the options panel once and reloads the option values every frame.
    /// </summary>
    [HideInInspector]
    public bool options;
    /// <summary>
    /// One-shot request. The next Update refreshes the upgrade level labels and the pending price,
    /// then clears it.
    /// </summary>
    [HideInInspector]
    public bool buy_item_b;
    /// <summary>
    /// Update re-reads this from PlayerPrefs every frame, so a change written elsewhere still
    /// reaches the display and the purchase checks.
    /// </summary>
    int player_money;
    int player_points_rating;
    /// <summary>
    /// 1-based upgrade slot chosen in UP_car, or 99 when none is pending. The PlayerPrefs slot key
    /// uses id_buy_item - 1. Values 5 and 6 are the two weapon slots.
    /// </summary>
    int id_buy_item;
    /// <summary>
    /// Computed by Update after a slot or colour is chosen, then compared with the money in
    /// button_buy. A purchase therefore relies on Update having run between the choice and the
    /// confirm press.
    /// </summary>
    int price_item;
    /// <summary>
    /// 1-based index into car_color_material for the colour being previewed, or 99 when none is
    /// pending.
    /// </summary>
    int id_buy_color;
    /// <summary>
    /// Mode category 0 to 3 chosen in select_mode. It selects the switch branch in
    /// Color_change_button_mode.
    /// </summary>
    int select_mode_game;
    /// <summary>
    /// The displayed rating, eased toward player_points_rating by Update so that changes count up
    /// or down instead of jumping.
    /// </summary>
    float player_points_rating_temp;
    float player_money_temp;
    /// <summary>
    /// The component's own transform, moved between the point_cam anchors.
    /// </summary>
    Transform camera_obj;
    public Animator anim_text_player_money;
    public Animator anim_text_player_rating;
    public Text text_InputField_name_player;
    public Text text_name_player;
    public Text text_player_money;
    public Text text_player_points_rating;
    public Text text_price_info_ok;
    public Text text_price_info_close;
    public InputField InputField_name_player;
    /// <summary>
    /// The saved player name. Update copies it into the input field once, then empties it, so later
    /// typing is not overwritten.
    /// </summary>
    string name_player_load;
    /// <summary>
    /// One panel per options tab, paired by index with text_button_options. button_options loops
    /// over this array's length and indexes the text array with the same index, so the text array
    /// must be at least as long.
    /// </summary>
    [Header("== Настройки игры ==")]
    public GameObject[] panel_setting;
    /// <summary>
    /// The option fields below hold zero-based choice indexes, written by game_setting and read
    /// back by load_Values_options.
    /// </summary>
    int game_complexity;
    int show_weapon;
    int show_minimap;
    int sound;
    int control;
    int quality_graphics;
    int shadow;
    int damages;
    float volume;
    /// <summary>
    /// False means the option highlights and localized labels are stale. load_Values_options
    /// redraws them once and then sets it to true.
    /// </summary>
    bool update_options_info;
    public Dropdown Dropdown_language;
    public Slider Slider_sound;
    public Text Text_volume;
    /// <summary>
    /// Index 3 is also used as the price label of the purchase panel, rewritten by Update whenever
    /// a pending upgrade or colour changes.
    /// </summary>
    public Text[] text_button_pred_menu;
    public Text[] text_button_options;
    public Text[] text_panel_game_setting;
    /// <summary>
    /// One GameObject per car. Its index is id_car_select, and each one must carry a
    /// menu_car_setting component, which Update reads.
    /// </summary>
    [Header("== Выбор, прокачка машины ==")]
    public GameObject[] car_player;
    public GameObject panel_tuning;
    public GameObject panel_color;
    public GameObject button_car_next;
    public GameObject button_car_back;
    public GameObject interface_select_car;
    public GameObject panel_buy;
    public GameObject Button_buy_car;
    public GameObject Button_select_rocket;
    public GameObject Button_select_mini_gun;
    int id_car_select;
    /// <summary>
    /// The car index Update last loaded. Setting it to 99 makes it differ from any real index, so
    /// the next Update reloads the car, its stats and its buttons.
    /// </summary>
    int id_car_select_temp;
    /// <summary>
    /// Ownership flag read from "buy_car_&lt;id&gt;". 0 means the car is not owned.
    /// </summary>
    int buy_car_load;
    int car_max_speed;
    int car_acceleration;
    int car_damage;
    int car_armor;
    /// <summary>
    /// Current level of the pending upgrade slot. Update reads it to set the price, and button_buy
    /// checks it against the cap of 3.
    /// </summary>
    int car_up_load;
    float car_max_speed_temp;
    float car_acceleration_temp;
    float car_damage_temp;
    float car_armor_temp;
    /// <summary>
    /// One-shot request for Update to reapply weapon button colours and weapon model visibility for
    /// the current car.
    /// </summary>
    bool select_weapon_b;
    /// <summary>
    /// The committed body colour of the current car. A colour preview that is cancelled or closed
    /// is reset to this value.
    /// </summary>
    Color car_color_temp;
    /// <summary>
    /// Colour palette. Entry id_buy_color - 1 is applied to the car body material as a preview.
    /// </summary>
    public Color[] car_color_material;
    public Text[] text_button_select_car;
    public Text[] text_select_car_upgrades;
    public Text[] text_tuning_up;
    public Text[] text_color_car;
    public Text text_tuning;
    public Text text_color;
    public Text text_tuning_back;
    public Text text_buy_car;
    public Image Image_max_speed_fill;
    public Image Image_acceleration_fill;
    public Image Image_damage_fill;
    public Image Image_armor_fill;
    /// <summary>
    /// The category panels in panel_mode_game_number and the labels in text_mode_name are both
    /// indexed by the id passed to select_mode.
    /// </summary>
    [Header("== Режимы игры ==")]
    public GameObject button_mode;
    public GameObject panel_mode_game;
    public GameObject[] panel_mode_game_number;
    public Text[] text_mode_name;
    public Text[] text_setting_mode_derby;
    public Text[] text_setting_mode_trick;
    public Text[] text_setting_mode_bomb;
    public Text[] text_setting_mode_race;
    public Text Text_game_goal;
    public Text Text_game_goal_info;
    public Text Text_level_game_mode;
    public Text Text_number_win;
    public Text Text_select_mode_continue;
    public Text Text_Restore_purchases;
    public Image Image_map;
    /// <summary>
    /// Localization component on the same object. Start and game_setting call change_lang on it.
    /// </summary>
    Localization Localization_scr;
    /// <summary>
    /// Component of the car currently shown. Update reassigns it on every car reload; the first
    /// reload happens on the first frame because of the 99 sentinel. Several handlers dereference
    /// it, so they rely on that first frame having run.
    /// </summary>
    menu_car_setting menu_car_setting;
    AudioSource my_audio;

/// <summary>
/// Start checks the first-launch flag, sets defaults, restores saved state into the UI and sets
/// sentinels so the first Update loads the selected car.
/// </summary>
void Start ()
{
    // Ads are prepared only when both consent keys hold a non-zero value.
    if (PlayerPrefs.GetInt("acceptedGDPR") != 0 && PlayerPrefs.GetInt("acceptedAds") != 0)
    {
        // The coroutine is started by name, so renaming AdmobAds without changing this string
        // stops it from starting.
        StartCoroutine("AdmobAds");
    }
    camera_obj = transform;
        // The first child of this object must carry the AudioSource used for every menu sound.
        my_audio = transform.GetChild(0).GetComponent<AudioSource>();
        Localization_scr = GetComponent<Localization>();
        // Shows the saved language index in the dropdown. A missing key reads as 0, the first
        // entry.
        Dropdown_language.value = PlayerPrefs.GetInt("language");
        select_car = false;
        options = false;
        car_upgrades = false;
        car_color = false;
        update_options_info = false;
        buy_item_b = false;
        select_weapon_b = true;
        panel_options.SetActive(false);
        // A missing key reads as 0, so this block runs only on the very first launch. It marks car
        // 0 as owned so at least one car is always usable.
        if (PlayerPrefs.GetInt("first_start_game") == 0)
        {
            PlayerPrefs.SetFloat("volume", 1);
            PlayerPrefs.SetInt("quality_graphics", 1);
            PlayerPrefs.SetInt("shadow", 1);
            PlayerPrefs.SetInt("buy_car_0", 1);
            PlayerPrefs.SetFloat("camera_setting_dist", 0.5f);
            PlayerPrefs.SetFloat("camera_setting_height", 0.25f);
            PlayerPrefs.SetInt("first_start_game", 1);
            PlayerPrefs.SetInt("RateUs", 2);
            // Looks for the device language name in name_lang and passes its position to
            // change_lang. If nothing matches, the language is left as it is.
            for (int a = 0; a < name_lang.Length; a++)
            {
                if (name_lang[a] == Application.systemLanguage.ToString())
                {
                    Localization_scr.change_lang(a);
                    break;
                }
            }
        }
        // update_options_info is false at this point, so this call also draws the option
        // highlights and fills every label through Replase_Text.
        load_Values_options();
        volume = PlayerPrefs.GetFloat("volume");
        id_car_select = PlayerPrefs.GetInt("id_car_select");
        buy_car_load = PlayerPrefs.GetInt("buy_car_" + id_car_select);
        player_money = PlayerPrefs.GetInt("player_money");
        player_points_rating = PlayerPrefs.GetInt("player_points_rating");
        Slider_sound.value = volume;
        // Starting the displayed damage at 0.1 keeps it different from car_damage (0). Update
        // therefore assigns the damage bar at least once; with 0 against 0 the bar would never be
        // set.
        car_damage_temp = 0.1f;
        // Sentinels. 99 differs from any car index and from any valid purchase id, so the first
        // Update loads the car and no purchase is pending.
        id_car_select_temp = 99;
        id_buy_item = 99;
        id_buy_color = 99;
        // включаем деньги и рейтинг
        player_money_temp = player_money;
        // Displayed counters start equal to the stored values, so nothing animates on opening.
        player_points_rating_temp = player_points_rating;
        text_player_money.text = player_money_temp + "$";
        text_player_points_rating.text = "" + player_points_rating_temp;
        // сохраненное имя игрока
        name_player_load = PlayerPrefs.GetString("name_pleyer");
        text_name_player.text = name_player_load;
        if (name_player_load == string.Empty)
        {
            Panel_enter_name_player.SetActive(true);
        }

        // A flag value of 1 sends the menu straight to car selection, and the flag is cleared so
        // this happens only once.
        if (PlayerPrefs.GetInt("with_game") == 1)
        {
            menu_button(0);
            PlayerPrefs.SetInt("with_game", 0);
        }
    }

    /// <summary>
    /// Waits two seconds, then preloads an interstitial unless no_ads is set. start_race shows it.
    /// </summary>
    System.Collections.IEnumerator AdmobAds()
    {
        
        yield return new WaitForSeconds(2f);
        if (PlayerPrefs.GetInt("no_ads") == 0)
        {
            ChartboostAd.Instance().LoadInterstitialAd(true);
        }
    }

    /// <summary>
    /// Update runs in this order: name input, money and rating counters, camera, panel changes, car
    /// reload, stat bars, weapon display, purchase labels. The car reload assigns menu_car_setting
    /// before the weapon block dereferences it in the same frame, so the order matters.
    /// </summary>
    void Update ()
{
    if (Panel_enter_name_player.activeInHierarchy)
    {
        // One-shot copy of the saved name into the field. Clearing name_player_load stops it from
        // overwriting what the player types.
        if (name_player_load != string.Empty)
        {
            InputField_name_player.text = name_player_load;
            name_player_load = string.Empty;
        }
        if (InputField_name_player.text != string.Empty)
        {
            text_InputField_name_player.text = InputField_name_player.text;
            if (!Button_name_player_ok.activeInHierarchy)
            {
                Button_name_player_ok.SetActive(true);
            }
        }
        else
        {
            // An empty field shows localized placeholder text and hides both the confirm button
            // and the main menu buttons.
            text_InputField_name_player.text = Localization.text_menu_button[6];
            if (Button_name_player_ok.activeInHierarchy)
            {
                Button_name_player_ok.SetActive(false);
                button_pred_menu.SetActive(false);
            }
        }
    }

    // Each frame the displayed money moves 3 * deltaTime of the remaining gap toward the stored
    // value. At 60 fps, going from 0 to 1000 covers 50 in the first frame. The value snaps once
    // within 0.5, so the loop ends.
    player_money = PlayerPrefs.GetInt("player_money");
    if (player_money_temp != player_money)
    {
        player_money_temp = Mathf.Lerp(player_money_temp, player_money, Time.deltaTime * 3);
        if (Mathf.Abs(player_money_temp - player_money) < 0.5f)
        {
            player_money_temp = player_money;
        }
        text_player_money.text = Mathf.Round(player_money_temp) + "$";
    }

    // The rating counter uses the same easing and snap as money.
    player_points_rating = PlayerPrefs.GetInt("player_points_rating");
    if (player_points_rating_temp != player_points_rating)
    {
        player_points_rating_temp = Mathf.Lerp(player_points_rating_temp, player_points_rating, Time.deltaTime * 3);
        if (Mathf.Abs(player_points_rating_temp - player_points_rating) < 0.5f)
        {
            player_points_rating_temp = player_points_rating;
        }
        text_player_points_rating.text = "" + Mathf.Round(player_points_rating_temp);
    }


    // Only one anchor applies at a time unless select_car is also set alongside an anchor-2 flag.
    // In that case both lerps run and the later one, toward anchor 2, moves the camera last.
    if (camera_obj != null)
    {
        if (!select_car && !car_upgrades && !car_color)
        {
            camera_obj.position = Vector3.Lerp(camera_obj.position, point_cam[0].position, Time.deltaTime * 2);
            camera_obj.rotation = Quaternion.Lerp(camera_obj.rotation, point_cam[0].rotation, Time.deltaTime * 2);
        }

        if (select_car)
        {
            camera_obj.position = Vector3.Lerp(camera_obj.position, point_cam[1].position, Time.deltaTime * 2);
            camera_obj.rotation = Quaternion.Lerp(camera_obj.rotation, point_cam[1].rotation, Time.deltaTime * 2);
        }
        if (car_upgrades || car_color)
        {
            camera_obj.position = Vector3.Lerp(camera_obj.position, point_cam[2].position, Time.deltaTime * 2);
            camera_obj.rotation = Quaternion.Lerp(camera_obj.rotation, point_cam[2].rotation, Time.deltaTime * 2);
        }

    }
    // отображение панели настроек игры
    if (options && !panel_options.activeInHierarchy)
    {
        text_button_options[0].color = color_select_button_menu;
        panel_setting[0].SetActive(true);
        panel_options.SetActive(true);
        button_pred_menu.SetActive(false);
    }
    // отображение выбора транспорта
    if (select_car && button_pred_menu.activeInHierarchy)
    {
        panel_options.SetActive(false);
        button_pred_menu.SetActive(false);
        interface_select_car.SetActive(true);
    }
    // обновление информации об настройках
    if (options)
    {
            load_Values_options();
    }
    // выбор транспорта
    if (id_car_select_temp != id_car_select)
    {

        // While the tuning panel is open the car models are not swapped. Only the stats, buttons
        // and weapon state of the current car are reloaded.
        if (!panel_tuning.activeInHierarchy)
        {
            for (int a = 0; a < car_player.Length; a++)
            {
                car_player[a].SetActive(false);
            }
            // id_car_select comes from PlayerPrefs or car_next_back and must be a valid index into
            // car_player.
            car_player[id_car_select].SetActive(true);
        }
        menu_car_setting = car_player[id_car_select].GetComponent<menu_car_setting>();
        buy_car_load = PlayerPrefs.GetInt("buy_car_" + id_car_select);
        // A car that is not owned shows base stats with zero damage, a buy button priced in rating
        // points (buy_car deducts rating), and hides tuning, colour, continue and weapon controls.
        if (buy_car_load == 0)
        {
            car_max_speed = menu_car_setting.max_speed;
            car_acceleration = menu_car_setting.acceleration;
            car_damage = 0;
            car_damage_temp = 0.1f;
            car_armor = menu_car_setting.armor;
            text_buy_car.text = Localization.text_menu_button[4] + " \n" + menu_car_setting.price_car;
            text_tuning.transform.parent.gameObject.SetActive(false);
            text_color.transform.parent.gameObject.SetActive(false);
            Button_buy_car.SetActive(true);
            text_button_select_car[1].transform.parent.gameObject.SetActive(false);
            menu_car_setting.gun_rocket.SetActive(false); menu_car_setting.mini_gun.SetActive(false);
            Button_select_rocket.SetActive(false);
            Button_select_mini_gun.SetActive(false);
        }
        else
        {
            // разгон
            int speed_levels = PlayerPrefs.GetInt("car_up_" + id_car_select + "_" + 0) + PlayerPrefs.GetInt("car_up_" + id_car_select + "_" + 1);
            // Upgrade slots 0 and 1 together give up to 6 levels, adding up to 30% of base speed.
            // Example: base 200 with speed_levels = 3 gives 200 + 200*0.3*0.5 = 230.
            car_max_speed = (int)(menu_car_setting.max_speed + menu_car_setting.max_speed * 0.3f * (speed_levels / 6f));
            // ускорение
            int acceleration_levels = PlayerPrefs.GetInt("car_up_" + id_car_select + "_" + 2) + PlayerPrefs.GetInt("car_up_" + id_car_select + "_" + 3);
            // Same rule with slots 2 and 3. Example: base 5000 with acceleration_levels = 6 gives
            // 6500.
            car_acceleration = (int)(menu_car_setting.acceleration + menu_car_setting.acceleration * 0.3f * (acceleration_levels / 6f));
            // урон
            int rocket_level = PlayerPrefs.GetInt("car_up_" + id_car_select + "_" + 4);
            // Owned branch. Slots 4 and 5 are the rocket and minigun levels, each 0 to 3. Their
            // sum is the damage stat, so 0 to 6, which matches the divisor of the damage bar.
            int minigun_level = PlayerPrefs.GetInt("car_up_" + id_car_select + "_" + 5);
            car_damage = rocket_level + minigun_level;
            // A weapon button appears only after that weapon has been bought at least once.
            Button_select_rocket.SetActive(rocket_level == 0 ? false : true);
            Button_select_mini_gun.SetActive(minigun_level == 0 ? false : true);
            // броня
            int armor_levels = PlayerPrefs.GetInt("car_up_" + id_car_select + "_" + 6) + PlayerPrefs.GetInt("car_up_" + id_car_select + "_" + 7);
            // Here each armor level adds a full 30% of base and is not divided by 6. Example: base
            // 20 with armor_levels = 2 gives 20 + 20*0.6 = 32. With armor_levels = 6 it gives 56.
            car_armor = (int)(menu_car_setting.armor + menu_car_setting.armor * 0.3f * armor_levels);
            // цвет машины
            car_color_temp = menu_car_setting.material_car_body.color;
            Button_buy_car.SetActive(false);
            // Tuning and colour buttons are shown only when neither panel is open, because each
            // panel hides both while open.
            if (!panel_tuning.activeInHierarchy && !panel_color.activeInHierarchy)
             {
                text_tuning.transform.parent.gameObject.SetActive(true);
                text_color.transform.parent.gameObject.SetActive(true);
            }
            text_button_select_car[1].transform.parent.gameObject.SetActive(true);
            // Only an owned car is saved as the selection. Browsing to a car that is not owned
            // leaves the last owned car stored.
            PlayerPrefs.SetInt("id_car_select", id_car_select);
            select_weapon_b = true;
        }

        // проверка для кнопок следующее авто и предыдущее авто
        if (!panel_tuning.activeInHierarchy && !panel_color.activeInHierarchy)
        {
            // Next and back are hidden at the ends of the car list, and only updated while no
            // tuning or colour panel is open. Example: with 4 cars and id 3, next is hidden.
            button_car_next.gameObject.SetActive(id_car_select >= car_player.Length - 1 ? false : true);
            button_car_back.gameObject.SetActive(id_car_select <= 0 ? false : true);
        }
        // Recording the loaded id stops this block from running again until the id or the sentinel
        // changes.
        id_car_select_temp = id_car_select;

    }


    // применение улучшений транспорта
    if (car_max_speed_temp != car_max_speed)
    {
        car_max_speed_temp = Mathf.Lerp(car_max_speed_temp, car_max_speed, Time.deltaTime * 3);
        if (Mathf.Abs(car_max_speed_temp - car_max_speed) < 0.5f)
        {
            car_max_speed_temp = car_max_speed;
        }
        Image_max_speed_fill.fillAmount = car_max_speed_temp / 390;
    }
    if (car_acceleration_temp != car_acceleration)
    {
        car_acceleration_temp = Mathf.Lerp(car_acceleration_temp, car_acceleration, Time.deltaTime * 3);
        if (Mathf.Abs(car_acceleration_temp - car_acceleration) < 0.5f)
        {
            car_acceleration_temp = car_acceleration;
        }
        Image_acceleration_fill.fillAmount = car_acceleration_temp / 7800;
    }
    // The damage range is only 0 to 6, so this snap threshold is 0.1 instead of 0.5.
    if (car_damage_temp != car_damage)
    {
        car_damage_temp = Mathf.Lerp(car_damage_temp, car_damage, Time.deltaTime * 3);
        if (Mathf.Abs(car_damage_temp - car_damage) < 0.1f)
        {
            car_damage_temp = car_damage;
        }

        Image_damage_fill.fillAmount = car_damage_temp / 6;
    }
    if (car_armor_temp != car_armor)
    {
        car_armor_temp = Mathf.Lerp(car_armor_temp, car_armor, Time.deltaTime * 3);
        if (Mathf.Abs(car_armor_temp - car_armor) < 0.5f)
        {
            car_armor_temp = car_armor;
        }
        Image_armor_fill.fillAmount = car_armor_temp / 65;
    }

    // выбор оружия
    if (select_weapon_b)
    {
        int weapon_select = PlayerPrefs.GetInt("weapon_select_" + id_car_select);
        Button_select_rocket.GetComponent<Image>().color = weapon_select == 1 ? Color.green : Color.white;
        Button_select_mini_gun.GetComponent<Image>().color = weapon_select == 2 ? Color.green : Color.white;
        menu_car_setting.gun_rocket.SetActive(weapon_select == 1 ? true : false);
        menu_car_setting.mini_gun.SetActive(weapon_select == 2 ? true : false);
        select_weapon_b = false;
    }

    // покупка новых компонентов на машину и покраска транспорта
    if (buy_item_b)
    {
        for (int a = 0; a < text_tuning_up.Length; a++)
        {
            int level = PlayerPrefs.GetInt("car_up_" + id_car_select + "_" + a);
            text_tuning_up[a].text = level + "/3";
        }

        // Speed, acceleration and armor slots cost 2500 times the next level: level 0 costs 2500
        // and level 2 costs 7500. Weapon slots (ids 5 and 6) cost 9000 for the first purchase,
        // then follow the same formula.
        if (id_buy_item > 0 && id_buy_item != 99)
        {
            // нажали на улучшение скорость, ускорение , броня
           
            car_up_load = PlayerPrefs.GetInt("car_up_" + id_car_select + "_" + (id_buy_item - 1) );
            // цена улучшения
            if (id_buy_item != 5 && id_buy_item != 6)
            {
                price_item = 2500 * (car_up_load + 1);
            }
            else
            {
                if (car_up_load == 0)
                {
                    price_item = 9000; // первая покупка оружия
                }
                else
                {
                    price_item = 2500 * (car_up_load + 1);
                }
            }

            // Below level 3 the label shows the price. At level 3 it shows another localized text,
            // and button_buy refuses the purchase.
            if (car_up_load < 3)
            {
                text_button_pred_menu[3].text = Localization.text_menu_button[3] + " " + price_item + "$";
            }
            else
            {
                text_button_pred_menu[3].text = Localization.text_button_select_car[16] + "";
            }

            
        }
        // Every colour costs 500. The chosen colour is applied to the body material at once as a
        // preview; cancelling or closing resets it to car_color_temp.
        if (id_buy_color > 0 && id_buy_color != 99)
        {
            price_item = 500;
            text_button_pred_menu[3].text = Localization.text_menu_button[3] + " " + price_item + "$";
            menu_car_setting.material_car_body.color = car_color_material[id_buy_color - 1];
        }
        buy_item_b = false;
    }

}
    /// <summary>
    /// Highlight colour for selected menu, tab, option and mode labels. Unselected labels are reset
    /// to white.
    /// </summary>
    Color color_select_button_menu = new Color(1f, 0.65f, 0.35f, 1f);
    /// <summary>
    /// The position of a matching name in this array is the index passed to change_lang, so the
    /// order sets that mapping.
    /// </summary>
    string[] name_lang = new string[] { "English", "Russian", "Japanese", "Korean", "Portuguese", "Chinese", "French", "German", "Spanish", "Indonesian", "Italian", "Turkish" };
    /// <summary>
    /// Copies strings from Localization's static arrays into every label. load_Values_options calls
    /// it whenever options are stale, so a language change shows up on the next redraw. Several
    /// labels share one source index.
    /// </summary>
    public void Replase_Text()
{
    // БЫСТРАЯ ИГРА
    text_button_pred_menu[0].text = Localization.text_menu_button[0];
    // настройки
    text_button_pred_menu[1].text = Localization.text_menu_button[1];
    // магазин
    text_button_pred_menu[2].text = Localization.text_menu_button[2];
    // This label gets a fixed string and is not taken from Localization.
    Text_Restore_purchases.text = "Return purchases";

    //// ========== НАСТРОЙКИ //=================
    text_button_options[0].text = Localization.text_button_options[0];
    text_button_options[1].text = Localization.text_button_options[1];
    text_button_options[2].text = Localization.text_button_options[2];
    text_button_options[3].text = Localization.text_button_options[3];
    text_button_options[4].text = Localization.text_button_options[4];
    text_panel_game_setting[0].text = Localization.text_button_options[5];
    // игровые настройки
    // сложность простая нормал сложная
    text_panel_game_setting[1].text = Localization.text_button_options[6];
    text_panel_game_setting[2].text = Localization.text_button_options[7];
    text_panel_game_setting[3].text = Localization.text_button_options[8];
    // показывать оружие - врагов
    text_panel_game_setting[4].text = Localization.text_button_options[9];
    text_panel_game_setting[5].text = Localization.text_button_options[10];
    // показывать мини карту да - нетю
    text_panel_game_setting[6].text = Localization.text_button_options[11];
    text_panel_game_setting[7].text = Localization.text_button_options[12];
    text_panel_game_setting[8].text = Localization.text_button_options[13];
    // звук да - нет
    text_panel_game_setting[9].text = Localization.text_button_options[12];
    text_panel_game_setting[10].text = Localization.text_button_options[13];
    // громкость
    text_panel_game_setting[11].text = Localization.text_button_options[1];
    //управление на выбор
    text_panel_game_setting[12].text = Localization.text_button_options[14];
    text_panel_game_setting[13].text = Localization.text_button_options[12];
    text_panel_game_setting[14].text = Localization.text_button_options[13];
    // качество графики высокая- низкая
    text_panel_game_setting[15].text = Localization.text_button_options[2];
    text_panel_game_setting[16].text = Localization.text_button_options[15];
    text_panel_game_setting[17].text = Localization.text_button_options[16];
    text_panel_game_setting[18].text = Localization.text_button_options[17];
    // тени отображать или нет
    text_panel_game_setting[19].text = Localization.text_button_options[18];
    text_panel_game_setting[20].text = Localization.text_button_options[19];
    text_panel_game_setting[21].text = Localization.text_button_options[20];
    // отображать повреждения
    text_panel_game_setting[22].text = Localization.text_button_options[21];
    text_panel_game_setting[23].text = Localization.text_button_options[22];
    text_panel_game_setting[24].text = Localization.text_button_options[23];
    text_panel_game_setting[25].text = Localization.text_button_options[12];
    text_panel_game_setting[26].text = Localization.text_button_options[13];
    text_panel_game_setting[27].text = Localization.text_button_options[12];
    text_panel_game_setting[28].text = Localization.text_button_options[13];


    // ВЫБОР ТРАНСПОРТА //
    text_button_select_car[0].text = Localization.text_button_select_car[0];
    text_button_select_car[1].text = Localization.text_button_select_car[1];
    text_button_select_car[2].text = Localization.text_button_select_car[2];
    text_button_select_car[3].text = Localization.text_button_select_car[3];
    text_button_select_car[4].text = Localization.text_button_select_car[4];
    text_button_select_car[5].text = Localization.text_button_select_car[5];
    // тюнинг  = tuning
    text_tuning.text = Localization.text_button_select_car[6];
    text_tuning_back.text = Localization.text_button_select_car[0];
    text_select_car_upgrades[0].text = Localization.text_button_select_car[7];
    text_select_car_upgrades[1].text = Localization.text_button_select_car[8];
    text_select_car_upgrades[2].text = Localization.text_button_select_car[9];
    text_select_car_upgrades[3].text = Localization.text_button_select_car[10];
    text_select_car_upgrades[4].text = Localization.text_button_select_car[11];
    text_select_car_upgrades[5].text = Localization.text_button_select_car[12];
    text_select_car_upgrades[6].text = Localization.text_button_select_car[13];
    text_select_car_upgrades[7].text = Localization.text_button_select_car[14];
    text_select_car_upgrades[8].text = Localization.text_button_select_car[15];

    // ПОКУПКА
    text_price_info_close.text = Localization.text_button_options[4];
    text_price_info_ok.text = Localization.text_menu_button[5];
    // Перекраска 
    text_color_car[0].text = Localization.text_color_car[0];
    text_color_car[1].text = Localization.text_color_car[1];
    // The colour panel's third label reuses the first car-selection string, as the tuning back
    // button and the last mode label do.
    text_color_car[2].text = Localization.text_button_select_car[0];

    // НАстройка режима игры
    // режимы игры
    text_mode_name[0].text = Localization.text_game_mode_name[0];
    text_mode_name[1].text = Localization.text_game_mode_name[1];
    text_mode_name[2].text = Localization.text_game_mode_name[2];
    text_mode_name[3].text = Localization.text_game_mode_name[3];
    text_mode_name[4].text = Localization.text_game_mode_name[4];
    text_mode_name[5].text = Localization.text_button_select_car[0];
    // режим игры:
    text_mode_name[6].text = Localization.text_game_mode_name[5];
    // автомобильная черепашка
    text_setting_mode_derby[0].text = Localization.text_game_mode_name[6];
    // автомобильная игра в мяч
    text_setting_mode_derby[1].text = Localization.text_game_mode_name[7];
    // кегли
    text_setting_mode_derby[2].text = Localization.text_game_mode_name[8];
    // на кол-во очков
    text_setting_mode_trick[0].text = Localization.text_game_mode_name[9];
    // на время
    text_setting_mode_trick[1].text = Localization.text_game_mode_name[10];
    // ловишки с бомбой
    text_setting_mode_bomb[0].text = "3 " + Localization.text_game_mode_name[11];
    text_setting_mode_bomb[1].text = "5 " + Localization.text_game_mode_name[12];
    text_setting_mode_bomb[2].text = "10 " + Localization.text_game_mode_name[12];
    // автомобильные гонки
    text_setting_mode_race[0].text = Localization.text_game_mode_name[13];
    text_setting_mode_race[1].text = Localization.text_game_mode_name[14];

    // Goal heading. The goal detail text is filled per mode in Color_change_button_mode.
    Text_game_goal.text = Localization.text_game_goal[8];
    // продолжить
    Text_select_mode_continue.text = Localization.text_button_select_car[1];
   
}
// сохранения имени
public void save_name_player()
{
    PlayerPrefs.SetString("name_pleyer", InputField_name_player.text);
    name_player_load = PlayerPrefs.GetString("name_pleyer");
    text_name_player.text = name_player_load;
    Panel_enter_name_player.SetActive(false);
    button_pred_menu.SetActive(true);
}
		/// <summary>
		/// Reads every option from PlayerPrefs and applies audio each call. When stale, it also
		/// recolours the option labels, applies the graphics quality and relocalizes all labels.
		/// </summary>
		void load_Values_options ()
    {
        game_complexity = PlayerPrefs.GetInt("game_complexity");
        show_weapon = PlayerPrefs.GetInt("show_weapon");
        show_minimap = PlayerPrefs.GetInt("show_minimap");
        sound = PlayerPrefs.GetInt("sound");
        volume = PlayerPrefs.GetFloat("volume");
        control = PlayerPrefs.GetInt("control");
        quality_graphics = PlayerPrefs.GetInt("quality_graphics");
        shadow = PlayerPrefs.GetInt("shadow");
        damages = PlayerPrefs.GetInt("damages");
        // Shows the slider's current value rather than the saved volume, so the percentage follows
        // the slider while dragging, before game_setting(10) saves it.
        Text_volume.text = Mathf.Round(Slider_sound.value * 100) + "%";
        if (!update_options_info)
        {

            for (int a = 0; a < text_panel_game_setting.Length; a++)
            {
                text_panel_game_setting[a].color = Color.white;
            }

            // Each option's highlighted label is its value plus a fixed offset: a game_complexity
            // of 2 highlights label 6.
            text_panel_game_setting[game_complexity + 4].color = color_select_button_menu;
            text_panel_game_setting[show_weapon + 7].color = color_select_button_menu;
            text_panel_game_setting[show_minimap + 9].color = color_select_button_menu;
            text_panel_game_setting[sound + 13].color = color_select_button_menu;
            text_panel_game_setting[control + 16].color = color_select_button_menu;
            text_panel_game_setting[quality_graphics + 22].color = color_select_button_menu;
            text_panel_game_setting[shadow + 25].color = color_select_button_menu;
            text_panel_game_setting[damages + 27].color = color_select_button_menu;
            // The quality index is shifted by one, so a stored value of 0 selects quality level 1.
            QualitySettings.SetQualityLevel(quality_graphics + 1);
            Replase_Text();
            update_options_info = true;
        }
        // A sound value of 1 pauses all audio. The volume is applied on every call, so slider
        // changes take effect as they are saved.
        AudioListener.pause = sound == 1 ? true : false; AudioListener.volume = volume;
    }
	// кнопки настроек
    public void button_options (int id_button)
    {
        // Marks options as stale so the next load_Values_options redraws highlights and labels.
        update_options_info = false;
        if (id_button == 4)
        {
            // закрыть окно настроек
            select_car = false;
            options = false;
            // отобржать панели главного меню
            panel_options.SetActive(false);
            button_pred_menu.SetActive(true);
            interface_select_car.SetActive(false);
            car_upgrades = false;
            car_color = false;

            if (id_buy_color > 0 && id_buy_color != 99)
            {
                menu_car_setting.material_car_body.color = car_color_temp;
            }

            panel_tuning.SetActive(false);
            panel_color.SetActive(false);
            text_tuning.transform.parent.gameObject.SetActive(true);
            text_color.transform.parent.gameObject.SetActive(true);
            panel_select_mode.SetActive(false);
            panel_buy.SetActive(false);
            id_buy_item = 99; id_buy_color = 99;
        }

        
        // Activates the tab whose index equals id_button and deactivates the others.
        for (int a = 0; a < panel_setting.Length; a++)
        {
            if (a == id_button)
            {
                text_button_options[a].color = color_select_button_menu;
                panel_setting[a].SetActive(true);
            }
            else
            {
                text_button_options[a].color = Color.white;
                panel_setting[a].SetActive(false);
            }
            
        }
        my_audio.clip = sound_click;
        my_audio.Play();
    }
	// кнопки игровых настроек
    public void game_setting (int id_button)
    {
        // Since options is true while this panel is in use, Update's call to load_Values_options
        // redraws with the new value in the next frame.
        update_options_info = false;
        if (id_button == 0)
        {
            Localization_scr.change_lang(Dropdown_language.value);
        }
        if (id_button > 0 && id_button < 4)
        {
            PlayerPrefs.SetInt("game_complexity", id_button - 1);
        }
        if (id_button > 3 && id_button < 6)
        {
            PlayerPrefs.SetInt("show_weapon", id_button - 4);
        }
        if (id_button > 5 && id_button < 8)
        {
            PlayerPrefs.SetInt("show_minimap", id_button - 6);
        }
        if (id_button > 7 && id_button < 10)
        {
            PlayerPrefs.SetInt("sound", id_button - 8);
        }
        if (id_button == 10)
        {
            PlayerPrefs.SetFloat("volume", Slider_sound.value);
        }
        if (id_button > 10 && id_button < 14)
        {
            PlayerPrefs.SetInt("control", id_button - 11);
        }
        if (id_button > 13 && id_button < 17)
        {
            PlayerPrefs.SetInt("quality_graphics", id_button - 14);
        }
        if (id_button > 16 && id_button < 19)
        {
            PlayerPrefs.SetInt("shadow", id_button - 17);
        }
        if (id_button > 18 && id_button < 21)
        {
            PlayerPrefs.SetInt("damages", id_button - 19);
        }
        my_audio.clip = sound_click;
        my_audio.Play();
    }

// кнопки главного меню
    public void menu_button (int id_button)
    {
        if (id_button == 0)
        {
            select_car = true;
                options = false;
            id_car_select_temp = 99;
            Text_select_mode_continue.transform.parent.gameObject.SetActive(false);
        }

        // настройки
        if (id_button == 1)
        {
            options = true;
            select_car = false;
        }

        // магазин
        if (id_button == 2)
        {
            //открыть страницу разработчика
            Application.OpenURL("market://search?q=pub:ExampleStudio");
        }
        play_sound(sound_click);
    }

    // функция кнопок филиала транспорта
    public void button_buy(int id_button)
    {
        if (id_button == 0)
        {
            // покупка "улучшения" транспорта
            if (id_buy_item > 0 && id_buy_item != 99)
            {
                // Requires enough money and a level below 3. Either failure plays the shake
                // animation on the money label and the failure sound.
                if (player_money >= price_item && car_up_load < 3)
                {
                    player_money -= price_item;
                    PlayerPrefs.SetInt("player_money", player_money);
                    // добавляем улучшение на транспорт
                    car_up_load = car_up_load + 1;
                    PlayerPrefs.SetInt("car_up_" + id_car_select + "_" + (id_buy_item - 1), car_up_load);
                    panel_buy.SetActive(false);
                    // выбираем подвешанное оружие
                    if (id_buy_item == 5)
                    {
                        PlayerPrefs.SetInt("weapon_select_" + id_car_select, 1);
                    }
                    if (id_buy_item == 6)
                    {
                        PlayerPrefs.SetInt("weapon_select_" + id_car_select, 2);
                    }
                    id_buy_item = 99;
                    // The sentinel makes Update recompute the stats from the new level. buy_item_b
                    // refreshes the level labels, and select_weapon_b refreshes the weapon
                    // display.
                    id_car_select_temp = 99;
                    buy_item_b = true;
                    select_weapon_b = true;
                    play_sound(sound_upgrades);
                }
                else
                {
                    anim_text_player_money.Play("no_money");
                    play_sound(sound_no_money);
                }
            }
            // покупка  и добавление цвета машины
            if (id_buy_color > 0 && id_buy_color != 99)
            {
                if (player_money >= price_item)
                {
                    player_money -= price_item;
                    PlayerPrefs.SetInt("player_money", player_money);
                    panel_buy.SetActive(false);
                    // After payment the previewed color stays on the material and becomes the
                    // color that a later cancel or close goes back to.
                    car_color_temp = menu_car_setting.material_car_body.color;
                    id_buy_color = 99;
                    buy_item_b = true;
                    play_sound(sound_paint);
                }
                else
                {
                    anim_text_player_money.Play("no_money");
                    play_sound(sound_no_money);
                }
            }
        }
        else
        {
            // Cancel path. A previewed colour goes back to the committed colour.
            panel_buy.SetActive(false);
            if (id_buy_color > 0 && id_buy_color != 99)
            {
                menu_car_setting.material_car_body.color = car_color_temp;
            }
            id_buy_item = 99; id_buy_color = 99;
            play_sound(sound_click);
        }


    }

    // предыдущий следующий транспорт
    public void car_next_back(int id_button)
    {
        if (id_button == 0)
        {
            if (id_car_select < car_player.Length - 1)
            {
                id_car_select = id_car_select + 1;
            }
        }
        if (id_button == 1)
        {
            if (id_car_select > 0)
            {
                id_car_select = id_car_select - 1;
            }
        } play_sound(sound_click);
    }

    // окно с улучшения транспорта
    public void UP_car(int id_button)
    {
        if (id_button == 0)
        {
            car_upgrades = car_upgrades ? false : true;
            // These are set without the end-of-list check. When the panel closes, the sentinel
            // below lets Update's reload hide the button that should not show at either end.
            button_car_next.SetActive(!car_upgrades);
            button_car_back.SetActive(!car_upgrades);
            if (!car_upgrades)
            {
                id_car_select_temp = 99;
            }
            text_tuning.transform.parent.gameObject.SetActive(!car_upgrades);
            text_color.transform.parent.gameObject.SetActive(!car_upgrades);
            panel_tuning.SetActive(car_upgrades); buy_item_b = true;
            panel_buy.SetActive(false); id_buy_item = 99; id_buy_color = 99;
        }
        else
        {
            id_buy_item = id_button;
            panel_buy.SetActive(true);
            buy_item_b = true;
        }
        play_sound(sound_click);

    }

    // окно перекраски транспорта
    public void color_car (int id_button)
    {
        if (id_button == 0)
        {
            if (id_buy_color != 99)
            {
                menu_car_setting.material_car_body.color = car_color_temp;
            }
            car_color = car_color ? false : true;
            text_tuning.transform.parent.gameObject.SetActive(!car_color);
            text_color.transform.parent.gameObject.SetActive(!car_color);
            button_car_next.SetActive(!car_color);
            button_car_back.SetActive(!car_color);
            panel_color.SetActive(car_color);
            buy_item_b = true;
            panel_buy.SetActive(false);
            id_buy_color = 99; id_buy_item = 99;
        }
        else
        {
            id_buy_color = id_button; 
            panel_buy.SetActive(true);
            buy_item_b = true;
        }
        play_sound(sound_click);
    }

    /// <summary>
    /// Id 0 toggles the rocket and id 1 the minigun. Pressing the selected weapon's button clears
    /// the choice to 0, and choosing one replaces the other, so at most one is active.
    /// </summary>
    public void select_weapon (int id_button)
    {
        int weapon_select = PlayerPrefs.GetInt("weapon_select_" + id_car_select);
        if (id_button == 0)
        {
            if (weapon_select == 1)
            {
                PlayerPrefs.SetInt("weapon_select_" + id_car_select, 0);
            }
            else
            {
                PlayerPrefs.SetInt("weapon_select_" + id_car_select, 1);
            }
            
        }
        if (id_button == 1)
        {
            if (weapon_select == 2)
            {
                PlayerPrefs.SetInt("weapon_select_" + id_car_select, 0);
            }
            else
            {
                PlayerPrefs.SetInt("weapon_select_" + id_car_select, 2);
            }
        }
        select_weapon_b = true;
    }
    // покупка транспорта
    public void buy_car()
    {
        if (player_points_rating >= menu_car_setting.price_car)
        {
            player_points_rating = player_points_rating - menu_car_setting.price_car;
            PlayerPrefs.SetInt("player_points_rating", player_points_rating);
            PlayerPrefs.SetInt("buy_car_" + id_car_select, 1);
            id_car_select_temp = 99;
            play_sound(sound_buy);
        }
        else
        {
            anim_text_player_rating.Play("no_money");
            play_sound(sound_no_money);
        }
    }

    // кнопки выбора режимов
    public void select_mode (int id_button)
    {
        if (id_button == 99)
        {
            panel_select_mode.SetActive(true);
            interface_select_car.SetActive(false);
            // Setting car_color keeps Update's camera at anchor 2 while the mode screen is open.
            car_color = true;
            button_mode.SetActive(true);
            panel_mode_game.SetActive(false);
            Text_select_mode_continue.transform.parent.gameObject.SetActive(false);
            PlayerPrefs.SetInt("car_max_speed", car_max_speed);
            PlayerPrefs.SetInt("car_acceleration", car_acceleration);
            PlayerPrefs.SetInt("car_armor", car_armor);
        }
        else
        {
            button_mode.SetActive(false);
            panel_mode_game.SetActive(true);
            for (int a = 0; a < panel_mode_game_number.Length; a++)
            {
                panel_mode_game_number[a].SetActive(false);
            }
            select_mode_game = id_button;
            panel_mode_game_number[id_button].SetActive(true);
            
            Color_change_button_mode(0);
            text_mode_name[6].text = Localization.text_game_mode_name[5] + " [" + text_mode_name[id_button].text + "]";
        }
        play_sound(sound_click);
    }
// старт игры
    public void start_race ()
    {
        int mode_game = PlayerPrefs.GetInt("mode_game");
        if (mode_game < 3)
        {
            Application.LoadLevel("track_1");
        }
        // трюки
        if (mode_game > 2 && mode_game < 5)
        {
            Application.LoadLevel("track_2");
        }
        // ловля бомбы
        if (mode_game > 4 && mode_game < 8)
        {
            Application.LoadLevel("track_1");
        }
        // гонки
        if (mode_game > 7)
        {
            Application.LoadLevel("track_3");
        }
        if (PlayerPrefs.GetInt("no_ads") == 0)
        {
            ChartboostAd.Instance().ShowInterstitialAd();
        }
    }

    /// <summary>
    /// Map previews. Derby and bomb use entry 0, trick uses 1, race uses 2.
    /// </summary>
    public Sprite[] sprite_map;
    /// <summary>
    /// Option buttons inside the open category panel pass their index here.
    /// </summary>
    public void select_mode_setting (int id_button)
    {
        Color_change_button_mode(id_button);
    }
    /// <summary>
    /// Highlights option id_button in the current category and stores a mode number: the category
    /// offset plus id_button, with offsets 0, 3, 5 and 8. It then shows the mode's win count, a
    /// level and the goal. Level example: 23 wins gives 23/5 = 4 by integer division, 5 + 4 = 9,
    /// and 23/9 ≈ 2.56 rounds to 3.
    /// </summary>
    void Color_change_button_mode (int id_button)
    {
        switch (select_mode_game)
        {
            // автомобильная черепашка
            case 0:
                for (int a = 0; a < text_setting_mode_derby.Length; a++)
                {
                    text_setting_mode_derby[a].color = Color.white;
                }
                text_setting_mode_derby[id_button].color = color_select_button_menu;
                Image_map.sprite = sprite_map[0];
                Text_select_mode_continue.transform.parent.gameObject.SetActive(true);
                // записываем режим игры
                PlayerPrefs.SetInt("mode_game", id_button);
                // Declared in this case but scoped to the whole switch. The other cases reuse them
                // and assign them before use.
                int mode_game;
                int win_game;
                // Reads back the value just written, so mode_game equals id_button here.
                mode_game = PlayerPrefs.GetInt("mode_game");
                win_game = PlayerPrefs.GetInt("mode_game_win_" + mode_game);
                Text_number_win.text = Localization.text_game_mode_name[16] + " " + win_game;
                Text_level_game_mode.text = Localization.text_game_mode_name[15] + " " + Mathf.Round((win_game/(5 + Mathf.Round(win_game/5) )));
                if (mode_game == 0)
                {
                    // Goal is 5 plus the number of full groups of five wins while that is under 10.
                    // Example: 23 wins gives 9. At 25 wins or more the goal is 10.
                    int win_groups = (int)Mathf.Round((win_game / 5));
                    if (5 + win_groups < 10)
                    {
                        Text_game_goal_info.text = "- " + (5 +win_groups) + " " + Localization.text_game_goal[id_button];
                        PlayerPrefs.SetInt("game_goal", 5 + win_groups);
                    }
                    else
                    {

                        Text_game_goal_info.text = "- 10 " + Localization.text_game_goal[id_button];
                        PlayerPrefs.SetInt("game_goal", 10);
                    }
                }
                // This mode writes no game_goal, so the stored goal keeps its previous value.
                if (mode_game == 1)
                {
                    Text_game_goal_info.text = "- " + Localization.text_game_goal[id_button];
                }

                // автомобильный футбол
                if (mode_game == 2)
                {
                   // Goal is 2 plus the number of full groups of five wins while that is under 5,
                   // so at most 4. At 15 wins or more the goal is 5.
                   int win_groups = (int)Mathf.Round((win_game / 5));
                    if (2 + win_groups < 5)
                    {
                        Text_game_goal_info.text = "- " + Localization.text_game_goal[mode_game] + " " + (2 + win_groups);
                        PlayerPrefs.SetInt("game_goal", 2 + win_groups);
                    }
                    else
                    {

                        Text_game_goal_info.text = "- " + Localization.text_game_goal[mode_game] + " 5";
                        PlayerPrefs.SetInt("game_goal", 5);
                    }
                   
                }
                break;
                // трюки  на кол - во очков
            case 1:
                for (int a = 0; a < text_setting_mode_trick.Length; a++)
                {
                    text_setting_mode_trick[a].color = Color.white;
                }
                Image_map.sprite = sprite_map[1];
                Text_select_mode_continue.transform.parent.gameObject.SetActive(true);
                text_setting_mode_trick[id_button].color = color_select_button_menu;
                // записываем режим игры 3 - на кол - во очков 4 - на время 
                PlayerPrefs.SetInt("mode_game", id_button +3);
                
                // Trick modes are stored as 3 (points) and 4 (time).
                mode_game = PlayerPrefs.GetInt("mode_game");
                win_game = PlayerPrefs.GetInt("mode_game_win_" + mode_game);
                Text_number_win.text = Localization.text_game_mode_name[16] + " " + win_game;
                Text_level_game_mode.text = Localization.text_game_mode_name[15] + " " + Mathf.Round((win_game / (5 + Mathf.Round(win_game / 5))));
                if (mode_game == 3)
                {
                    Text_game_goal_info.text = "- " + Localization.text_game_goal[mode_game];
                }
                // The goal starts at 5000 and grows by 1000 per win below 90 wins: 12 wins gives
                // 17000 and 89 gives 94000. From 90 wins it is fixed at 100000.
                if (mode_game == 4)
                {
                    if (win_game < 90)
                    {
                        Text_game_goal_info.text = "- " + (5000+(win_game * 1000)) + " " + Localization.text_game_goal[mode_game];
                        PlayerPrefs.SetInt("game_goal", (5000 + (win_game * 1000)));
                    }
                    else
                    {
                        Text_game_goal_info.text = "- 100000 " + Localization.text_game_goal[mode_game];
                        PlayerPrefs.SetInt("game_goal", 100000);
                    }
                   
                }
                break;
            // ловишки бомба
            case 2:
                for (int a = 0; a < text_setting_mode_bomb.Length; a++)
                {
                    text_setting_mode_bomb[a].color = Color.white;
                }
                Image_map.sprite = sprite_map[0];
                Text_select_mode_continue.transform.parent.gameObject.SetActive(true);
                text_setting_mode_bomb[id_button].color = color_select_button_menu;
                // записываем режим игры 5 - 3 бомбы 6 - 5 бомб 7- 10 бомб
                PlayerPrefs.SetInt("mode_game", id_button + 5);
                
                mode_game = PlayerPrefs.GetInt("mode_game");
                win_game = PlayerPrefs.GetInt("mode_game_win_" + mode_game);
                Text_number_win.text = Localization.text_game_mode_name[16] + " " + win_game;
                Text_level_game_mode.text = Localization.text_game_mode_name[15] + " " + Mathf.Round((win_game / (5 + Mathf.Round(win_game / 5))));
                
                // Bomb modes show one fixed goal text and write no game_goal.
                Text_game_goal_info.text = "- " + Localization.text_game_goal[5];
                break;
                // автомобильные гонки
            case 3:
                for (int a = 0; a < text_setting_mode_race.Length; a++)
                {
                    text_setting_mode_race[a].color = Color.white;
                }
                Image_map.sprite = sprite_map[2];
                Text_select_mode_continue.transform.parent.gameObject.SetActive(true);
                text_setting_mode_race[id_button].color = color_select_button_menu;
                // записываем режим игры 8 - 3 круга 9 - 5 кругов 
                PlayerPrefs.SetInt("mode_game", id_button + 8);
                
                mode_game = PlayerPrefs.GetInt("mode_game");
                win_game = PlayerPrefs.GetInt("mode_game_win_" + mode_game);
                Text_number_win.text = Localization.text_game_mode_name[16] + " " + win_game;
                Text_level_game_mode.text = Localization.text_game_mode_name[15] + " " + Mathf.Round((win_game / (5 + Mathf.Round(win_game / 5))));
                // This is mode 8. The goal is 2 plus win_game/5 by integer division, capped at 5:
                // 7 wins gives 3, and 15 or more gives 5. The goal text index is mode_game - 2, so
                // 6 here and 7 for mode 9.
                if (mode_game - 2== 6)
                {
                    if (Mathf.Round((win_game / 5)) + 2 < 5)
                    {
                        Text_game_goal_info.text = "- " + (Mathf.Round((win_game / 5)) + 2) + " " + Localization.text_game_goal[mode_game-2];
                        PlayerPrefs.SetInt("game_goal", (int)(Mathf.Round(win_game / 5) + 2));
                    }
                    else
                    {
                        Text_game_goal_info.text = "- 5 " + Localization.text_game_goal[mode_game-2];
                        PlayerPrefs.SetInt("game_goal", 5);
                    }
                }
                if (mode_game - 2 == 7)
                {
                    Text_game_goal_info.text = "- " + Localization.text_game_goal[mode_game -2];
                }
                break;
        }
    }

    /// <summary>
    /// Assigned in the Inspector. play_sound and the options handlers play them on the child
    /// AudioSource.
    /// </summary>
    public AudioClip sound_buy, sound_click, sound_no_money, sound_paint, sound_upgrades;
    /// <summary>
    /// Replaces the clip and restarts the one AudioSource, so a new sound cuts off the one playing.
    /// </summary>
    void play_sound (AudioClip clip)
    {
        my_audio.clip = clip;
        my_audio.Play();
    }
}
