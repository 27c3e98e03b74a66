// Each match mode's board, timers, end, place and rewards, tricks, and the finish screen.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ModeTests : Play
{
    /// <summary>
    /// Finds the board row whose car id equals the given slot's id; First throws if no row matches,
    /// so each slot asked for must be on the board.
    /// </summary>
    static player_info Row(int slot) => Mode.player_info.First(p => p.id_car == Id(slot));
    /// <summary>
    /// The finish panel's active flag is the only sign of a finished match that these tests wait
    /// on.
    /// </summary>
    static bool Finished => Ui.finish_info.activeSelf;

    // The finish screen's figures: place, damage dealt, money and rating.
    static int Place => int.Parse(Ui.text_player_number_finish.text.Split(' ').Last());
    static int Damage => int.Parse(Ui.Text_points.text);
    static int Money => int.Parse(Ui.text_reward_money.text);
    static int Rating => int.Parse(Ui.text_reward_rating.text);

    [Fact]
    public void Deathmatch_ends_when_a_car_reaches_the_goal_and_pays_by_place()
    {
        // Deathmatch, mode 0, with a goal of two wrecks.
        Race("track_1", 0, goal: 2);
        Go();
        HoldAll();
        Assert.True(Shows("Text_point_number: 0/2"));
        // On the first wreck the counter moves to 1/2, and the player's row, now first, turns
        // yellow.
        Rocket(1, 150);
        Do("frames 2");
        Assert.True(Shows("Text_point_number: 1/2"));
        Assert.True(Shows("name_player0: 1. Bob"));
        Assert.Equal(Color.yellow, Mode.Text_name_players[0].color);
        Rocket(2, 150);
        Do("frames 2");
        // The second wreck reaches the goal and ends the match at once.
        Assert.Equal("Place № 1", Ui.text_player_number_finish.text);
        Assert.Equal(20, Rating);
        // Two 150-point rockets make 300 damage dealt, and that times 10 plus 100 for each of the
        // 2 wrecks gives 3000 + 200 = 3200.
        Assert.Equal(300 * 10 + 2 * 100, Money);
        Assert.Equal(1, PlayerPrefs.GetInt("mode_game_win_0"));
        // The stored balance equals this payout, the stored rating is the 20 for first place, and
        // the mode 0 win count has gone up by one.
        Assert.Equal(3200, PlayerPrefs.GetInt("player_money"));
        Assert.Equal(20, PlayerPrefs.GetInt("player_points_rating"));
        // No interstitial is logged after this win.
        Assert.DoesNotContain("Ad: show interstitial", output.ToString());
    }

    [Fact]
    public void Last_man_standing_wins_with_four_wrecks_and_loses_when_the_timer_runs_out()
    {
        // Last man standing, mode 1: wrecking all four rivals gives the win.
        Race("track_1", 1);
        Go();
        HoldAll();
        for (int i = 1; i < 5; i++) { Rocket(i, 150); Do("frames 2"); }
        Assert.Equal(1, PlayerPrefs.GetInt("mode_game_win_1"));
        Assert.True(Until(() => Finished, 5));

        Race("track_1", 1);
        Go();
        HoldAll();
        // 1260 frames are 21 seconds at 60 frames a second, so the 30-second timer reads 9 and has
        // turned red.
        Do("frames 1260");
        Assert.True(Shows("Text_timer_hit: 9"));
        Assert.Equal(Color.red, Ui.Text_timer_hit.color);
        // A rival is wrecked, but the timer still runs out and the player's own car is wrecked;
        // the win count keeps the 1 from the first match.
        Rocket(1, 150);
        Assert.True(Until(() => Arms(0).Car_HP <= 0, 12));
        Assert.True(Until(() => Finished, 5));
        Assert.Equal(1, PlayerPrefs.GetInt("mode_game_win_1"));
    }

    [Fact]
    public void Wrecks_in_advance_counts_the_lead_over_the_best_rival_both_ways()
    {
        // Wrecks in advance, mode 2: the counter shows the player's lead over the best rival, here
        // 0 of 3.
        Race("track_1", 2, goal: 3);
        Go();
        HoldAll();
        Assert.True(Shows("Text_point_number: +0/3"));
        Rocket(1, 150);
        Do("frames 2");
        Assert.True(Shows("Text_point_number: +1/3"));
        Assert.Equal(Color.green, Ui.Text_point_number.color);
        // Wrecks on slots 2 and 3 bring the lead to 3 and end the match.
        for (int i = 2; i < 4; i++) { Rocket(i, 150); Do("frames 2"); }
        Assert.Equal(1, Place);
        // 450 damage times 10 is 4500, the 3 wrecks add 300, and first place adds 5000, for 9800
        // in all.
        Assert.Equal(450 * 10 + 3 * 100 + 5000, Money);
        Assert.Equal(1, PlayerPrefs.GetInt("mode_game_win_2"));

        // In the second match slot 1 makes both wrecks, so the lead is -2 against a goal of 2 and
        // is shown red.
        Race("track_1", 2, goal: 2);
        Go();
        HoldAll();
        for (int i = 2; i < 4; i++)
        {
            Rocket(i, 150, by: 1);
            Do("frames 2");
        }
        Assert.Equal(Color.red, Ui.Text_point_number.color);
        Assert.Equal(5, Place);
        // Fifth place gets a fifth of the 5000 bonus, which is 1000, and there is no damage pay;
        // the win count keeps the 1 from the first match.
        Assert.Equal(5000 / 5, Money);
        Assert.Equal(1, PlayerPrefs.GetInt("mode_game_win_2"));
    }

    [Fact]
    public void Stunt_countdown_runs_five_minutes_while_rivals_score_then_places_the_player()
    {
        // Stunt countdown, mode 3, with the player never touching the pedals.
        Race("track_2", 3);
        Go();
        Do("frames 60");
        Assert.True(Shows("Text_timer_hit: 04:59"));
        // Sixty more seconds take the clock from 04:59 to 03:59, and by then at least four rivals
        // have banked points.
        Do("frames " + 60 * 60);
        Assert.True(Shows("Text_timer_hit: 03:59"));
        Assert.True(Mode.player_info.Count(p => p.points > 0) >= 4);
        Assert.False(Finished);
        // The finish screen comes a second after the time runs out, not after a later rival score.
        Do("frames " + 60 * 239);
        // 60 + 3600 + 14340 frames make 18000, exactly 300 seconds, and the match is still open;
        // the next 70 frames close it.
        Assert.False(Finished);
        Do("frames 70");
        Assert.True(Finished);
        Assert.Equal(Color.red, Ui.Text_timer_hit.color);
        // With no banked points the player is last, and the pay is only the damage dealt.
        Assert.Equal(5, Place);
        Assert.Equal(Damage, Money);
        Assert.Equal(0, PlayerPrefs.GetInt("mode_game_win_3"));
    }

    [Fact]
    public void Stunt_target_ends_when_the_players_banked_tricks_reach_the_goal()
    {
        // Stunt target, mode 4: holding the gas over the track banks tricks until they reach 20
        // points.
        Race("track_2", 4, goal: 20);
        Go();
        Assert.True(Shows("Text_point_number: 0/20"));
        HoldAll();
        Do("pointer down gas");
        Assert.True(Until(() => Finished, 15));
        int banked = Row(0).points;
        Assert.True(banked >= 20);
        Assert.Equal(1, Place);
        // The pay is the banked trick points plus the damage dealt.
        Assert.Equal(banked + Damage, Money);
        Assert.Equal(1, PlayerPrefs.GetInt("mode_game_win_4"));
    }

    [Fact]
    public void Pass_the_bomb_plays_its_rounds_pays_passes_and_blows_up_the_carrier()
    {
        // Pass the bomb, mode 5: each round opens with a 45-second clock and exactly one car
        // carrying the bomb.
        Race("track_1", 5);
        Go();
        Do("frames 1");
        Assert.True(Shows("text_info: Round 1"));
        Assert.True(Shows("Text_timer_hit: 00:45"));
        Assert.Equal(1, Enumerable.Range(0, 5).Count(i => Arms(i).bomb));
        // Within 50 seconds some car is wrecked, and a second round follows.
        Assert.True(Until(() => Enumerable.Range(0, 5).Any(i => Arms(i).Car_HP <= 0), 50));
        Assert.True(Until(() => Shows("text_info: Round 2"), 10));
        Assert.True(Until(() => Finished, 120));
        // Traced for second place: damage times 5, plus the player's points times 100, plus (5 -
        // 2) × 250 = 750; the rating is (5 - 2) × 5 = 15.
        Assert.Equal(Damage * 5 + Row(0).points * 100 + (5 - Place) * 250, Money);
        Assert.Equal((5 - Place) * 5, Rating);
        // At least one board row has scored over the match.
        Assert.True(Mode.player_info.Sum(p => p.points) > 0);
    }

    [Fact]
    public void Lap_race_counts_checkpoints_in_order_and_finishes_on_the_last_lap()
    {
        // Lap race, mode 8, with one lap: checkpoints must come in the order 1, 2, 3 and then back
        // to 0.
        Race("track_3", 8, goal: 1);
        Go();
        var points = Ui.ChekPoint.transform;
        // Starting at checkpoint 2 is out of order and counts nothing.
        Player.transform.position = points.GetChild(2).position;
        Do("frames 2");
        Assert.Equal(0, Row(0).points);
        foreach (var k in new[] { 1, 2, 3 })
        {
            Player.transform.position = points.GetChild(k).position;
            Do("frames 2");
        }
        Assert.True(Shows("text_info: Checkpoints 3/4"));
        // Checkpoint 0 closes the lap, and one lap is the goal, so the player wins first place and
        // 5000.
        Player.transform.position = points.GetChild(0).position;
        Do("frames 2");
        Assert.Equal(1, Place);
        Assert.Equal(5000, Money);
        Assert.Equal(1, PlayerPrefs.GetInt("mode_game_win_8"));
        Assert.True(Until(() => Finished, 5));

        // Rivals 1 and 2 finish first, so the player is third: damage × 5 plus (5 - 3) × 1250 =
        // 2500, where first place would get 4 × 1250 = 5000.
        Race("track_3", 8, goal: 1);
        Go();
        HoldAll();
        Lap(1);
        Lap(2);
        Lap(0);
        Assert.Equal(3, Place);
        Assert.Equal(Damage * 5 + 2 * 1250, Money);

        // Knocked out at the start by the fourth rival's lap: wrecked, back, and races on.
        Race("track_3", 8, goal: 2);
        Go();
        HoldAll();
        for (int i = 1; i < 5; i++) Lap(i);
        // Four rival laps knock out the last car, which is the player; it is wrecked and is back
        // within 10 seconds.
        Assert.True(Arms(0).Car_HP <= 0);
        Assert.True(Until(() => Arms(0).Car_HP > 0, 10));
        Assert.False(Finished);
        Lap(0);
        Lap(0);
        // Two laps of four checkpoints each make 8/8.
        Assert.True(Shows("Text_point_number: 8/8"));
        Assert.True(Until(() => Finished, 5));
        Assert.Equal(1, Place);
        Assert.Equal(Damage * 5 + 5000, Money);

        // Four laps, led all the way: the knock-outs of the lap race do not end it.
        PlayerPrefs.SetInt("mode_game_win_8", 10);
        // A stored win count of 10 must rise to 11, so the count is increased and not overwritten.
        Race("track_3", 8, goal: 4);
        Go();
        HoldAll();
        // In each round the player laps before the rivals, so no knock-out ever hits the player.
        for (int round = 0; round < 4; round++)
            for (int i = 0; i < 5; i++) Lap(i);
        Assert.True(Until(() => Finished, 5));
        Assert.Equal(1, Place);
        Assert.Equal(Damage * 5 + 5000, Money);
        Assert.Equal(11, PlayerPrefs.GetInt("mode_game_win_8"));
    }

    /// <summary>
    /// Carries a slot's car through checkpoints 1, 2, 3 and then 0, two frames at each, so the lap
    /// is counted in order and closes on checkpoint 0.
    /// </summary>
    static void Lap(int slot)
    {
        foreach (var k in new[] { 1, 2, 3, 0 })
        {
            Car(slot).transform.position = Ui.ChekPoint.transform.GetChild(k).position;
            Do("frames 2");
        }
    }

    [Fact]
    public void Knock_out_race_wrecks_the_last_car_when_the_fourth_completes_a_lap()
    {
        // Knock-out race, mode 9, starting with 5/5 cars running.
        Race("track_3", 9);
        Go();
        HoldAll();
        Assert.True(Shows("Text_point_number: 5/5"));
        // Three rival laps leave the player alive; the fourth rival's lap knocks out the last car,
        // here the player, and 4/5 remain.
        for (int i = 1; i < 4; i++) Lap(i);
        Assert.True(Arms(0).Car_HP > 0);
        Assert.False(Finished);
        Lap(4);
        Assert.True(Shows("Text_point_number: 4/5"));
        Assert.True(Arms(0).Car_HP <= 0);
        Assert.True(Until(() => Finished, 5));
        Assert.Equal(5, Place);
        Assert.Equal(Damage * 5, Money);
        // Fifth place pays only damage × 5 and no rating, and every rival is still running.
        Assert.Equal(0, Rating);
        Assert.All(Enumerable.Range(1, 4), i => Assert.True(Arms(i).Car_HP > 0));

        // Wrecked by a rival with all five running: fifth.
        Race("track_3", 9);
        Go();
        HoldAll();
        // Being wrecked by a rival also ends the match in fifth place.
        Rocket(0, 150, by: 1);
        Assert.True(Until(() => Finished, 5));
        Assert.Equal(5, Place);
        Assert.Equal(Damage * 5, Money);

        // Knocked out second at the last knock-out: no win.
        Race("track_3", 9);
        Go();
        HoldAll();
        // A knock-out comes once all but one running car have lapped: slot 4 after 1, 2, 3, 0;
        // slot 3 after 1, 2, 0; slot 2 after 1, 0; and the player after 1. That leaves 1/5 and
        // second place with a rating of 15.
        foreach (var slot in new[] { 1, 2, 3, 0, 1, 2, 0, 1, 0, 1 }) Lap(slot);
        Assert.True(Shows("Text_point_number: 1/5"));
        Assert.True(Until(() => Finished, 5));
        Assert.Equal(2, Place);
        Assert.Equal(15, Rating);
        Assert.Equal(0, PlayerPrefs.GetInt("mode_game_win_9"));
    }

    [Fact]
    public void Tricks_score_the_jump_flip_and_landing_and_bank_them_with_the_combo_factor()
    {
        Race("track_2", 3);
        Go();
        var tricks = Player.GetComponent<Show_tricks>();
        bool Air() => Player.GetComponent<RCCCarControllerV2>().ground;
        // A quarter roll in the air and back, two frames apart.
        void Flip()
        {
            Player.transform.rotation = Player.transform.rotation * Quaternion.Euler(0, 0, 90);
            Do("frames 2");
            Player.transform.rotation = Player.transform.rotation * Quaternion.Euler(0, 0, -90);
        }
        HoldAll();
        // Straight on with gas over the three humps ahead.
        Do("pointer down gas");
        // On the first jump the info shows only JUMP with its length, and the numbers line stays
        // up until the points are banked.
        Assert.True(Until(Air, 15));
        Assert.True(Until(() => !Air(), 5));
        Assert.Matches(@"^JUMP\(\d+m\)$", Ui.Text_tricks_info.text);
        Assert.True(Ui.Text_tricks_numbers.gameObject.activeSelf);
        // The banked value is the trick score cut to an int, and banking hides the numbers line.
        int first = (int)tricks.point_tricks_temp;
        Assert.True(Until(() => Row(0).points > 0, 4));
        Assert.Equal(first, Row(0).points);
        Assert.True(Shows("Text_point_number: " + first));
        Assert.False(Ui.Text_tricks_numbers.gameObject.activeSelf);

        // On the second jump a flip 30 frames in lists a clean landing and FLIP(1X), and taking
        // off again within 3 seconds raises the combo factor to 2.
        Assert.True(Until(Air, 20));
        Do("frames 30");
        Flip();
        Assert.True(Until(() => !Air(), 5));
        Assert.Matches(@"^JUMP\(\d+m\) \+ CLEAN LANDING\([\d.]+\) \+ FLIP\(1X\)$", Ui.Text_tricks_info.text);
        Assert.True(Until(Air, 3));
        Assert.Equal(2, tricks.factor);
        Assert.True(Until(() => !Air(), 5));
        Assert.Contains("COMBO(2X)", Ui.Text_tricks_info.text);
        float before = tricks.point_tricks_temp;
        Do("frames 90");
        // The line shows the doubled score rounded, while the bank adds it cut to an int: a score
        // of 37.4 shows 75 but banks 74.
        Assert.EndsWith(": " + Mathf.Round(before * 2) + "(2X)", Ui.Text_tricks_numbers.text);
        Assert.True(Until(() => Row(0).points > first, 4));
        Assert.Equal(first + (int)(before * 2), Row(0).points);

        // A flip on the first jump of the match counts too.
        Race("track_2", 3);
        Go();
        HoldAll();
        Do("pointer down gas");
        Assert.True(Until(Air, 15));
        Flip();
        Assert.True(Until(() => !Air(), 5));
        Assert.EndsWith(" + FLIP(1X)", Ui.Text_tricks_info.text);
    }

    [Fact]
    public void Finish_screen_stops_time_shows_the_table_with_the_player_in_green_and_stores_rewards()
    {
        // A starting balance of 100 shows that the payout is added to what is stored.
        PlayerPrefs.SetInt("player_money", 100);
        Race("track_2", 4, goal: 300);
        Go();
        // The match ends within 90 seconds without any input.
        Assert.True(Until(() => Finished, 90));
        // The finish stops time and replaces the play panels with the paused panel.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Ui.panel_paused.activeSelf);
        Assert.False(Ui.radar.activeSelf);
        Assert.False(Ui.panel_info.activeSelf);
        Assert.False(Ui.button_paused.activeSelf);
        Assert.True(Shows("Text_info_paused_panel: Finish"));
        // The five rows of the finish table match the board names in order, and only the player's
        // row is green.
        var rows = Enumerable.Range(0, 5).Select(i => Ui.obj_PLAYER.transform.GetChild(i).GetComponent<Text>()).ToArray();
        Assert.Equal(Mode.Text_name_players.Select(t => t.text), rows.Select(r => r.text));
        Assert.Single(rows, r => r.color.Equals(Color.green));
        Assert.EndsWith(". Bob", rows.Single(r => r.color.Equals(Color.green)).text);
        Assert.Equal(100 + Money, PlayerPrefs.GetInt("player_money"));
        Assert.Equal(Rating, PlayerPrefs.GetInt("player_points_rating"));
        Assert.Contains("Ad: show interstitial", output.ToString());
    }
}
