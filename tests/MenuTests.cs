// The garage menu, driven as a user taps it.
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    /// <summary>
    /// Chosen option labels take this colour, while the other labels stay white.
    /// </summary>
    static readonly Color Highlight = new Color(1f, 0.65f, 0.35f, 1f);
    /// <summary>
    /// Each access looks the menu up again, so after Load it gives the new scene's instance.
    /// </summary>
    menu M => Scene<menu>();

    [Fact]
    public void First_launch_stores_defaults_takes_the_machine_language_and_asks_for_a_name()
    {
        var culture = CultureInfo.CurrentUICulture;
        // The UI culture is switched only around Load and put back in finally, so the rest of the
        // run keeps the machine's culture even if Load throws.
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        try { Load("menu"); }
        finally { CultureInfo.CurrentUICulture = culture; }
        Assert.Equal(1f, PlayerPrefs.GetFloat("volume"));
        Assert.Equal(1, PlayerPrefs.GetInt("quality_graphics"));
        Assert.Equal(1, PlayerPrefs.GetInt("shadow"));
        Assert.Equal(1, PlayerPrefs.GetInt("buy_car_0"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("camera_setting_dist"));
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("camera_setting_height"));
        // The Russian culture becomes language 1, and the name prompt and the play button come up
        // in Russian.
        Assert.Equal(1, PlayerPrefs.GetInt("language"));
        Assert.True(Shows("text_InputField_name_player: Введите имя"));
        Assert.True(Shows("text_button_pred_menu0: Играть"));
        Assert.Equal(1f, AudioListener.volume);
        // Quality setting 1 maps to level 2, just as setting 2 maps to level 3 in the options
        // test.
        Assert.Equal(2, QualitySettings.level);
        Assert.True(M.Panel_enter_name_player.activeSelf);
        // RateUs stores 2 and this same launch already counts one down.
        Assert.Equal(1, PlayerPrefs.GetInt("RateUs"));
    }

    [Fact]
    public void Typed_name_is_shown_and_saved_an_empty_one_cannot_be()
    {
        Load("menu");
        Do("set InputField_name_player Ann", "frames 1");
        Assert.True(Shows("text_InputField_name_player: Ann"));
        Assert.True(M.Button_name_player_ok.activeSelf);
        // Clearing the field brings back the prompt and hides the OK button, so an empty name
        // cannot be saved.
        Do("set InputField_name_player ", "frames 1");
        Assert.True(Shows("text_InputField_name_player: Enter your name"));
        Assert.False(M.Button_name_player_ok.activeSelf);
        Do("set InputField_name_player Ann", "frames 1", "click save_name_player");
        // Saving stores the name under the key as spelled, closes the panel and shows the name.
        Assert.Equal("Ann", PlayerPrefs.GetString("name_pleyer"));
        Assert.False(M.Panel_enter_name_player.activeSelf);
        Assert.True(Shows("text_name_player: Ann"));
    }

    [Fact]
    public void Options_store_each_setting_and_highlight_it()
    {
        Garage();
        Do("click menu_button 1", "frames 1");
        Assert.True(M.panel_options.activeSelf);
        Do("click button_options 2");
        Assert.True(M.panel_setting[2].activeSelf);
        Assert.False(M.panel_setting[0].activeSelf);
        Do("set Slider_sound 0.3");
        // Each of these nine clicks picks one value of one setting, and the asserts below read
        // back what each click stored.
        foreach (var b in new[] { 3, 5, 7, 9, 10, 13, 16, 18, 20 }) Do("click game_setting " + b);
        Do("frames 1");
        Assert.Equal(2, PlayerPrefs.GetInt("game_complexity"));
        Assert.Equal(1, PlayerPrefs.GetInt("show_weapon"));
        Assert.Equal(1, PlayerPrefs.GetInt("show_minimap"));
        // Sound 1 pauses the audio listener, so it stands for muted.
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        // The slider at 0.3 is stored as volume 0.3 and shown as 30%.
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("volume"));
        Assert.Equal(2, PlayerPrefs.GetInt("control"));
        Assert.Equal(2, PlayerPrefs.GetInt("quality_graphics"));
        Assert.Equal(3, QualitySettings.level);
        Assert.Equal(1, PlayerPrefs.GetInt("shadow"));
        Assert.Equal(1, PlayerPrefs.GetInt("damages"));
        Assert.True(AudioListener.pause);
        Assert.True(Shows("Text_volume: 30%"));
        // The eight chosen labels take the highlight colour, while label 4, left unchosen, stays
        // white.
        foreach (var i in new[] { 6, 8, 10, 14, 18, 24, 26, 28 }) Assert.Equal(Highlight, M.text_panel_game_setting[i].color);
        Assert.Equal(Color.white, M.text_panel_game_setting[4].color);
        Do("click button_options 4", "frames 1");
        Assert.False(M.panel_options.activeSelf);
        Assert.True(M.button_pred_menu.activeSelf);
    }

    [Fact]
    public void Language_change_refills_texts_and_is_kept_for_the_next_start()
    {
        Garage();
        // The dropdown only picks the language and game_setting 0 applies it; language 6 shows the
        // play button as "Jouer".
        Do("click menu_button 1", "frames 1", "set Dropdown_language 6", "click game_setting 0", "frames 1");
        Assert.Equal("Jouer", M.text_button_pred_menu[0].text);
        Assert.Equal(6, PlayerPrefs.GetInt("language"));
        // After a reload, the stored language fills both the button and the shared Localization
        // table.
        Load("menu");
        Assert.True(Shows("text_button_pred_menu0: Jouer"));
        Assert.Equal("Jouer", Localization.text_menu_button[0]);
    }

    [Fact]
    public void Cars_are_shown_with_their_bars_and_bought_with_rating_points()
    {
        Garage();
        Do("click menu_button 0", "frames 200");
        Assert.True(M.interface_select_car.activeSelf);
        Assert.True(M.car_player[0].activeSelf);
        // Each bar is the car's value over the bar maximum: 180 / 390 = 0.462, 3000 / 7800 = 0.385
        // and 10 / 65 = 0.154, compared to three decimals.
        Assert.Equal(180 / 390f, M.Image_max_speed_fill.fillAmount, 3);
        Assert.Equal(3000 / 7800f, M.Image_acceleration_fill.fillAmount, 3);
        Assert.Equal(10 / 65f, M.Image_armor_fill.fillAmount, 3);
        Do("click car_next_back 0", "frames 1");
        Assert.True(M.car_player[1].activeSelf);
        Assert.False(M.car_player[0].activeSelf);
        Assert.True(M.Button_buy_car.activeSelf);
        Assert.Equal("Buy for \n150", M.text_buy_car.text);
        // Without enough rating points, the buy click only plays no_money and car 1 stays
        // unbought.
        Do("click buy_car");
        Assert.Equal("no_money", M.anim_text_player_rating.state);
        Assert.Equal(0, PlayerPrefs.GetInt("buy_car_1"));
        PlayerPrefs.SetInt("player_points_rating", 200);
        // With 200 points the 150-point car leaves 200 - 150 = 50 and becomes the selected car.
        Do("frames 1", "click buy_car", "frames 1");
        Assert.Equal(1, PlayerPrefs.GetInt("buy_car_1"));
        Assert.Equal(50, PlayerPrefs.GetInt("player_points_rating"));
        Assert.False(M.Button_buy_car.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("id_car_select"));
    }

    [Fact]
    public void Tuning_prices_pay_in_money_raise_the_level_and_stop_at_three()
    {
        PlayerPrefs.SetInt("player_money", 20000);
        Garage();
        // The first upgrade is offered for 2500; paying it takes 20000 to 17500 and raises slot 0
        // to level 1 of 3.
        Do("click menu_button 0", "frames 1", "click UP_car 0", "click UP_car 1", "frames 1");
        Assert.True(M.panel_tuning.activeSelf);
        Assert.Equal("Buy for 2500$", M.text_button_pred_menu[3].text);
        Do("click button_buy 0", "frames 1");
        Assert.Equal(17500, PlayerPrefs.GetInt("player_money"));
        Assert.Equal(1, PlayerPrefs.GetInt("car_up_0_0"));
        Assert.Equal("1/3", M.text_tuning_up[0].text);
        Do("click UP_car 1", "frames 1");
        Assert.Equal("Buy for 5000$", M.text_button_pred_menu[3].text);
        // Buy button 1 declines: the panel closes and the money stays at 17500.
        Do("click button_buy 1");
        Assert.False(M.panel_buy.activeSelf);
        Assert.Equal(17500, PlayerPrefs.GetInt("player_money"));
        Do("click UP_car 5", "frames 1");
        Assert.Equal("Buy for 9000$", M.text_button_pred_menu[3].text);
        // The 9000 upgrade takes 17500 to 8500, fits weapon 1 and fills the damage bar to one
        // sixth once 120 frames have passed.
        Do("click button_buy 0", "frames 120");
        Assert.Equal(8500, PlayerPrefs.GetInt("player_money"));
        Assert.Equal(1, PlayerPrefs.GetInt("weapon_select_0"));
        Assert.Equal(1 / 6f, M.Image_damage_fill.fillAmount, 3);
        // At level 3 the offer reads fully upgraded, and clicking buy only plays no_money while
        // the level stays 3.
        PlayerPrefs.SetInt("car_up_0_6", 3);
        Do("click UP_car 7", "frames 1");
        Assert.Equal("Fully upgraded", M.text_button_pred_menu[3].text);
        Do("click button_buy 0");
        Assert.Equal("no_money", M.anim_text_player_money.state);
        Assert.Equal(3, PlayerPrefs.GetInt("car_up_0_6"));
    }

    [Fact]
    public void Weapon_choice_fits_or_removes_and_turns_the_button_green()
    {
        PlayerPrefs.SetInt("car_up_0_4", 1);
        PlayerPrefs.SetInt("car_up_0_5", 1);
        Garage();
        // Weapon button 1 fits weapon 2, turns its button green, leaves the rocket button white
        // and shows the mini gun on the menu car.
        Do("click menu_button 0", "frames 1", "click select_weapon 1", "frames 1");
        Assert.Equal(2, PlayerPrefs.GetInt("weapon_select_0"));
        Assert.Equal(Color.green, M.Button_select_mini_gun.GetComponent<Image>().color);
        Assert.Equal(Color.white, M.Button_select_rocket.GetComponent<Image>().color);
        Assert.True(M.car_player[0].GetComponent<menu_car_setting>().mini_gun.activeSelf);
        Do("click select_weapon 0", "frames 1");
        Assert.Equal(1, PlayerPrefs.GetInt("weapon_select_0"));
        Assert.True(M.car_player[0].GetComponent<menu_car_setting>().gun_rocket.activeSelf);
        // Clicking the fitted weapon's button again removes it, which stores 0 and turns its
        // button white.
        Do("click select_weapon 0", "frames 1");
        Assert.Equal(0, PlayerPrefs.GetInt("weapon_select_0"));
        Assert.Equal(Color.white, M.Button_select_rocket.GetComponent<Image>().color);
    }

    [Fact]
    public void Paint_previews_pays_500_and_undoes_an_unpaid_preview()
    {
        PlayerPrefs.SetInt("player_money", 1000);
        Garage();
        var body = M.car_player[0].GetComponent<menu_car_setting>().material_car_body;
        var old = body.color;
        // Colour button 3 previews material 2 on the body at a price of 500.
        Do("click menu_button 0", "frames 1", "click color_car 0", "click color_car 3", "frames 1");
        Assert.Equal(M.car_color_material[2], body.color);
        Assert.Equal("Buy for 500$", M.text_button_pred_menu[3].text);
        // Declining puts the old paint back, and clicking colour buttons 4 and then 0 still leaves
        // the old paint.
        Do("click button_buy 1");
        Assert.Equal(old, body.color);
        Do("click color_car 4", "frames 1", "click color_car 0");
        Assert.Equal(old, body.color);
        // Paying takes 1000 to 500, and a later preview that is declined returns to the paid
        // colour, not the original one.
        Do("click color_car 0", "click color_car 3", "frames 1", "click button_buy 0");
        Do("click color_car 4", "frames 1", "click button_buy 1", "click color_car 0");
        Assert.Equal(500, PlayerPrefs.GetInt("player_money"));
        Assert.Equal(M.car_color_material[2], body.color);
        var paint = M.car_color_material[2];
        // Starting a race carries the paid colour onto the player's body material.
        Do("click select_mode 0", "click select_mode_setting 0", "click start_race", "frames 2");
        Assert.Equal(paint, Player.GetComponent<weaponry>().car_body_renderer.materials[0].color);
    }

    [Fact]
    public void Mode_choice_stores_mode_and_goal_and_start_loads_its_track()
    {
        PlayerPrefs.SetInt("mode_game_win_0", 12);
        Garage();
        Do("click menu_button 0", "frames 1", "click select_mode 99");
        // By now the stats of car 0 are stored as 180, 3000 and 10, the values the car bars divide
        // by 390, 7800 and 65.
        Assert.Equal(180, PlayerPrefs.GetInt("car_max_speed"));
        Assert.Equal(3000, PlayerPrefs.GetInt("car_acceleration"));
        Assert.Equal(10, PlayerPrefs.GetInt("car_armor"));
        Do("click select_mode 0", "click select_mode_setting 0");
        Assert.Equal(0, PlayerPrefs.GetInt("mode_game"));
        // Mode 0 with setting 0 stores goal 7, and its 12 wins show as level 2.
        Assert.Equal(7, PlayerPrefs.GetInt("game_goal"));
        Assert.Equal("- 7 wrecks to win", M.Text_game_goal_info.text);
        Assert.Equal("Wins 12", M.Text_number_win.text);
        Assert.Equal("Level 2", M.Text_level_game_mode.text);
        Assert.Equal("Mode: [Derby]", M.text_mode_name[6].text);
        // Mode 3 with setting 1 is stored as mode 9; starting it loads track_3 and logs an
        // interstitial ad.
        Do("click select_mode 3", "click select_mode_setting 1", "click start_race", "frames 1");
        Assert.Equal(9, PlayerPrefs.GetInt("mode_game"));
        Assert.Equal("track_3", Engine.LoadedLevel);
        Assert.Contains("Ad: show interstitial", output.ToString());
    }

    [Fact]
    public void A_swipe_spins_the_platform_which_coasts_and_turns_to_230_for_tuning()
    {
        Garage();
        var platform = Scene<AngarCamera>().platform.transform;
        Do("frames 60");
        float idle = platform.eulerAngles.y;
        // A drag held for 30 frames turns the platform by 35 to 45 degrees.
        Do("touch 600 300 -6 0", "frames 30");
        float swiped = platform.eulerAngles.y;
        Assert.InRange(Turn(idle, swiped), 35, 45);
        Do("release", "frames 30");
        // After release, the platform coasts another 20 to 40 degrees in 30 frames.
        Assert.InRange(Turn(swiped, platform.eulerAngles.y), 20, 40);
        Do("click menu_button 0", "click UP_car 0", "frames 300");
        // Opening tuning turns the platform to -230 degrees, which eulerAngles reports in the 0 to
        // 360 range as 130.
        Assert.Equal(360 - 230, platform.eulerAngles.y, 0);
    }

    [Fact]
    public void Purchases_are_unpaid_unless_marked_paid_and_restore_hides_its_button()
    {
        Garage();
        Assert.Contains("Billing is supported", output.ToString());
        // Without MarkPaid none of the ten shop buttons pays, and the failure is logged.
        for (int i = 0; i < 10; i++) Do("click buy_button " + i);
        Assert.Equal(0, PlayerPrefs.GetInt("player_money"));
        Assert.Equal(0, PlayerPrefs.GetInt("player_points_rating"));
        Assert.Contains("Purchase failed: Unpaid: money_50k", output.ToString());
        OnePF.OpenIAB.MarkPaid("money_50k");
        Do("click buy_button 0");
        // The money pack adds 50000 but leaves ads on, while the 1200-point rating pack also sets
        // no_ads.
        Assert.Equal(50000, PlayerPrefs.GetInt("player_money"));
        Assert.Equal(0, PlayerPrefs.GetInt("no_ads"));
        OnePF.OpenIAB.MarkPaid("rating_1200");
        Do("click buy_button 7");
        Assert.Equal(1200, PlayerPrefs.GetInt("player_points_rating"));
        Assert.Equal(1, PlayerPrefs.GetInt("no_ads"));
        // Restore logs the rating pack as restored and counts one restore; after a reload, the
        // restore button is hidden.
        Do("click buy_button 10");
        Assert.Contains("Transaction restored: rating_1200", output.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("restores"));
        Load("menu");
        Assert.False(Scene<menu>().Panel_shop.transform.Find("button_restores").gameObject.activeSelf);
        // The next start consumes what was bought.
        Assert.Contains("Consume purchase succeded: Purchase money_50k", output.ToString());
    }

    [Fact]
    public void Rate_us_asks_at_zero_fills_stars_and_opens_the_store_for_three_or_more()
    {
        // A RateUs count of 0 opens the panel, and the star fill runs up to 1.00 within 60 frames.
        PlayerPrefs.SetInt("RateUs", 0);
        Garage();
        var rate = Find<RateUs>();
        Assert.True(rate.PanelRateUs.activeSelf);
        Do("frames 60");
        Assert.True(Shows("Image_star_fill: fill 1.00"));
        // Rating button 2 fills three of five stars, 3 / 5 = 0.6.
        Do("click button_rate 2", "frames 60");
        Assert.Equal(0.6f, rate.Image_star_fill.fillAmount, 3);
        Do("click button_rate_ok 1");
        Assert.Equal(10, PlayerPrefs.GetInt("RateUs"));
        Assert.False(rate.PanelRateUs.activeSelf);
        PlayerPrefs.SetInt("RateUs", 0);
        Garage();
        // Four stars with answer 0 open the store page and store 99, after which the panel no
        // longer opens.
        Do("click button_rate 3", "click button_rate_ok 0");
        Assert.Contains("OpenURL: market://details?id=", output.ToString());
        Assert.Equal(99, PlayerPrefs.GetInt("RateUs"));
        Garage();
        Assert.False(Find<RateUs>().PanelRateUs.activeSelf);
    }

    [Fact]
    public void Share_buttons_open_the_fan_page_a_tweet_the_store_and_the_developer_page()
    {
        Garage();
        // The logged URLs must include the developer page, the fan page, a tweet and the store
        // page.
        Do("click menu_button 2", "click soc_button 0", "click soc_button 1", "click soc_button 2");
        var opened = output.ToString();
        Assert.Contains("OpenURL: market://search?q=pub:", opened);
        Assert.Contains("OpenURL: http://www.facebook.com/", opened);
        Assert.Contains("OpenURL: http://twitter.com/intent/tweet?text=", opened);
        // The tweet text is the URL-escaped localized string 8 after " - ", followed by the
        // escaped store link and "&lang=en".
        Assert.Contains(WWW.EscapeURL(" - " + Localization.text_menu_button[8]) + "&url=http%3A%2F%2Fplay.google.com", opened);
        Assert.Contains("&lang=en", opened);
        Assert.Contains("OpenURL: market://details?id=", opened);
    }

    // A proxy on this machine answers the connection check in place of the outside site.
    static int Proxy()
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint after
        // Start.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // The task accepts one connection, reads the request with a single Read, answers 200 with
        // the two-byte body "ok" and stops listening, so only one check gets through.
        Task.Run(() =>
        {
            using var client = listener.AcceptTcpClient();
            var stream = client.GetStream();
            var buffer = new byte[4096];
            stream.Read(buffer, 0, buffer.Length);
            var answer = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
            stream.Write(answer, 0, answer.Length);
            listener.Stop();
        });
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    bool BannerAfterCheck()
    {
        var banner = Find<add_baner>().baner_1;
        // The check runs on real time, not frames, so after 185 frames this polls up to 200 times,
        // 20 ms apart (about four seconds), until the banner shows.
        Do("frames 185");
        for (int i = 0; i < 200 && !banner.activeSelf; i++) { System.Threading.Thread.Sleep(20); Do("frames 1"); }
        return banner.activeSelf;
    }

    [Fact]
    public void Banner_shows_after_a_good_connection_check_and_pays_once_when_opened()
    {
        // DefaultProxy is static for the whole process, so the old one is put back in finally.
        var proxy = System.Net.Http.HttpClient.DefaultProxy;
        try
        {
            Garage();
            Assert.Equal(1, PlayerPrefs.GetInt("First_run"));
            Assert.False(Find<add_baner>().baner_1.activeSelf);
            System.Net.Http.HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + Proxy());
            Garage();
            Assert.True(BannerAfterCheck());
            // Close button 1 pays 1000, marks banner 1 as used, sets temp_close to 5 and opens the
            // store; the next start counts temp_close down to 4.
            Do("click baner_close 1");
            Assert.Equal(1000, PlayerPrefs.GetInt("player_money"));
            Assert.Equal(1, PlayerPrefs.GetInt("active_game_baner_1_0"));
            Assert.Equal(5, PlayerPrefs.GetInt("temp_close"));
            Assert.Contains("OpenURL: market://details?id=", output.ToString());
            Garage();
            Assert.Equal(4, PlayerPrefs.GetInt("temp_close"));
        }
        finally { System.Net.Http.HttpClient.DefaultProxy = proxy; }
    }

    [Fact]
    public void Banner_stays_hidden_in_cooldown_without_connection_or_once_used()
    {
        var proxy = System.Net.Http.HttpClient.DefaultProxy;
        try
        {
            PlayerPrefs.SetInt("First_run", 1);
            // With temp_close at 2 the banner stays hidden, and the count drops to 1.
            PlayerPrefs.SetInt("temp_close", 2);
            Garage();
            Assert.False(BannerAfterCheck());
            Assert.Equal(1, PlayerPrefs.GetInt("temp_close"));
            PlayerPrefs.SetInt("temp_close", 0);
            // Starting and then stopping a listener yields a port nobody answers on, so the check
            // fails and the banner stays hidden.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            System.Net.Http.HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
            Garage();
            Assert.False(BannerAfterCheck());
            // Once banner 1 is marked as used, it stays hidden even after a good check.
            PlayerPrefs.SetInt("active_game_baner_1_0", 1);
            System.Net.Http.HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + Proxy());
            Garage();
            Assert.False(BannerAfterCheck());
        }
        finally { System.Net.Http.HttpClient.DefaultProxy = proxy; }
    }
}
