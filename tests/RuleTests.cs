// The rules the jobs rest on: goals from win counts, upgraded stats, damage with difficulty and
// armor, collision damage bounds, bomb hand-off, rival stunt scores, places when a rival wins, and
// trick bonuses.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : Play
{
    [Fact]
    public void Mode_goals_follow_the_win_counts_up_to_their_caps()
    {
        Garage();
        // Each case picks a mode group and option, stores a win count, and checks the mode number
        // and the goal that get written.
        var cases = new (int group, int option, int mode, int wins, int goal)[]
        {
            (0, 0, 0, 0, 5), (0, 0, 0, 23, 9), (0, 0, 0, 50, 10),
            (0, 2, 2, 0, 2), (0, 2, 2, 10, 4), (0, 2, 2, 15, 5),
            (1, 1, 4, 0, 5000), (1, 1, 4, 89, 94000), (1, 1, 4, 90, 100000),
            (3, 0, 8, 4, 2), (3, 0, 8, 14, 4), (3, 0, 8, 15, 5),
            (0, 1, 1, 40, -1), (1, 0, 3, 40, -1), (2, 2, 7, 40, -1), (3, 1, 9, 40, -1),
        };
        // The rows fit one step per five wins: mode 0 starts at 5 (23 wins give 9) and caps at 10,
        // and modes 2 and 8 start at 2 and cap at 5. Mode 4 adds 1000 a win, reaching 94000 at 89,
        // and shows 100000 at 90.
        foreach (var c in cases)
        {
            PlayerPrefs.SetInt("mode_game_win_" + c.mode, c.wins);
            Do("click select_mode " + c.group);
            // game_goal is set to -1 after the group is chosen, so each case checks only what the
            // option writes; modes 1, 3, 7 and 9 end with -1.
            PlayerPrefs.SetInt("game_goal", -1);
            Do("click select_mode_setting " + c.option);
            Assert.Equal(c.mode, PlayerPrefs.GetInt("mode_game"));
            Assert.Equal(c.goal, PlayerPrefs.GetInt("game_goal"));
        }
        // The last option chosen, mode 9, leaves its knock-out rule in the goal info.
        Assert.Equal("- The last car on each lap is knocked out", Scene<menu>().Text_game_goal_info.text);
    }

    [Fact]
    public void Upgrades_raise_speed_and_acceleration_by_up_to_30_percent_and_armor_by_30_percent_a_level()
    {
        // Sets upgrade levels for car 0 in six slots.
        foreach (var (slot, level) in new[] { (0, 3), (1, 3), (2, 1), (3, 2), (6, 1), (7, 1) })
            PlayerPrefs.SetInt("car_up_0_" + slot, level);
        Garage();
        // After these clicks the stored stats read 234 speed, 3450 acceleration and 16 armor.
        Do("click menu_button 0", "frames 1", "click select_mode 99");
        Assert.Equal(234, PlayerPrefs.GetInt("car_max_speed"));
        Assert.Equal(3450, PlayerPrefs.GetInt("car_acceleration"));
        Assert.Equal(16, PlayerPrefs.GetInt("car_armor"));
        // The race loads the stored top speed into the player's controller.
        Race("track_1", 0);
        Frames(1);
        Assert.Equal(234, Player.GetComponent<RCCCarControllerV2>().maxspeed);
    }

    [Fact]
    public void Weapon_damage_grows_20_percent_a_difficulty_step_and_armor_shields_only_the_player()
    {
        // Difficulty 2 with armor 25.
        PlayerPrefs.SetInt("game_complexity", 2);
        PlayerPrefs.SetInt("car_armor", 25);
        Race("track_1", 0);
        Go();
        // A 10-point rocket costs the rival 10 × 1.4 = 14, leaving 86. The same 10 on the player
        // also becomes 14, and armor 25 takes a quarter off, so 10.5 is lost and 89.5 is left.
        Rocket(1, 10);
        Player.transform.SendMessage("ApplyDamage", 10);
        Do("frames 1");
        Assert.Equal(86, Arms(1).Car_HP, 3);
        Assert.Equal(89.5f, Arms(0).Car_HP, 3);
        // The next 140 takes the rival to 0, and the later rocket on a wrecked car adds nothing,
        // so 14 + 140 = 154 is dealt.
        Rocket(1, 100);
        Do("frames 2");
        Rocket(1, 10);
        Do("frames 1");
        Assert.Equal(0, Arms(1).Car_HP);
        Assert.True(Shows("Text_damage_player: Damage dealt: 154"));
    }

    [Fact]
    public void Collision_damage_is_at_least_1_at_most_25_and_grows_15_percent_a_difficulty_step()
    {
        PlayerPrefs.SetInt("game_complexity", 2);
        Race("track_1", 0);
        Go();
        // The rival starts 5.2 ahead and is driven back into the player at 3 and then at 60.
        foreach (var (speed, rival) in new[] { (3f, 98.7f), (60f, 66.2f) })
        {
            Target(new Vector3(0, 0, 5.2f));
            Car(1).GetComponent<Rigidbody>().velocity = Player.transform.forward * -speed;
            Do("frames 60");
            // At difficulty 2 the factor is 1.3: the slow bump costs the floor, 1 × 1.3 = 1.3, and
            // the fast one the cap, 25 × 1.3 = 32.5, taking the rival from 98.7 to 66.2.
            Assert.Equal(rival, Arms(1).Car_HP, 1);
        }
        // The player loses at least one 1.3 bump and no more than 10.
        Assert.InRange(Arms(0).Car_HP, 90, 98.7f - 1.3f);
    }

    [Fact]
    public void The_bomb_passes_on_contact_pays_the_giver_cannot_bounce_straight_back_and_its_blast_takes_the_carriers_share()
    {
        Race("track_1", 5);
        Go();
        // Rivals one point up on the board, so no board row is the car's slot.
        for (int i = 1; i < 5; i++) Mode.add_crash_point(Id(i), 1);
        // This local Row gives a slot's index on the board, which is how the pass counts are read.
        int Row(int slot) => Mode.player_info.ToList().FindIndex(p => p.id_car == Id(slot));
        int carrier = Enumerable.Range(0, 5).First(i => Arms(i).bomb);
        // The taker is a rival other than the carrier, never the player.
        int taker = carrier == 1 ? 2 : 1;
        HoldAll();
        // The carrier is held still, and 70 frames pass before the first ram.
        Car(carrier).GetComponent<RCCCarControllerV2>().canControl = false;
        Do("frames 70");
        void Ram(int from, int to)
        {
            // Puts one car 5.2 behind another and drives it in at 10 for 10 frames.
            Car(from).transform.position = Car(to).transform.position + new Vector3(0, 0, -5.2f);
            Car(from).GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
            Do("frames 10");
        }
        // After a pass the bomb hangs under the taker, with its first child shown on a rival, and
        // the giver's row counts one pass.
        Ram(taker, carrier);
        Assert.True(Arms(taker).bomb);
        Assert.False(Arms(carrier).bomb);
        Assert.Same(Car(taker).transform, Arms(taker).bomb_obj.transform.parent);
        Assert.Equal(taker != 0, Arms(taker).bomb_obj.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(1, Mode.handed_bomb_info[Row(carrier)]);
        Assert.Equal(1, Mode.handed_bomb_info.Sum());
        // Forty frames later a ram back leaves the bomb with the taker; after 50 more frames the
        // same ram passes it.
        Do("frames 40");
        Ram(carrier, taker);
        Assert.True(Arms(taker).bomb);
        Do("frames 50");
        Ram(carrier, taker);
        Assert.True(Arms(carrier).bomb);
        // The bomb blows on the carrier within 45 seconds, and the carrier's one pass is taken
        // away.
        Assert.True(Until(() => Arms(carrier).Car_HP <= 0, 45));
        Assert.Equal(0, Mode.handed_bomb_info[Row(carrier)]);
        // The taker keeps its pass and gets 2 for handing on the bomb that blew.
        Assert.Equal(3, Mode.handed_bomb_info[Row(taker)]);
    }

    [Fact]
    public void Rival_stunt_scores_stay_in_their_range_for_every_draw()
    {
        // Each case gives the mode, the wins, the difficulty and the range that every rival score
        // must fall in.
        foreach (var (mode, wins, complexity, low, high) in new[] { (3, 30, 2, 840, 1678), (4, 5, 0, 225, 724) })
        {
            PlayerPrefs.SetInt("mode_game_win_" + mode, wins);
            PlayerPrefs.SetInt("game_complexity", complexity);
            Race("track_2", mode, goal: 100000);
            Go();
            HashSet<int> scored = new HashSet<int>();
            var last = Mode.player_info.ToDictionary(p => p.id_car, p => p.points);
            // 600 checks six frames apart cover 60 seconds, and each rise must be a single score
            // within the range.
            for (int t = 0; t < 600; t++)
            {
                Frames(6);
                foreach (var p in Mode.player_info)
                {
                    if (p.points == last[p.id_car]) continue;
                    Assert.InRange(p.points - last[p.id_car], low, high);
                    scored.Add(p.id_car);
                    last[p.id_car] = p.points;
                }
            }
            // Only rivals 1 to 4 scored, and each of them at least once.
            Assert.Equal(new[] { 1, 2, 3, 4 }, scored.OrderBy(i => i));
        }
    }

    [Fact]
    public void When_a_rival_reaches_the_goal_the_player_is_placed_above_only_cars_with_fewer_wrecks()
    {
        // The player wrecks slot 2, while slot 1 wrecks slots 3 and 4 and reaches the goal of 2.
        Race("track_1", 0, goal: 2);
        Go();
        HoldAll();
        Rocket(2, 150);
        Do("frames 2");
        foreach (var slot in new[] { 3, 4 })
        {
            Rocket(slot, 150, by: 1);
            Do("frames 2");
        }
        // With 1 wreck the player ranks below the winner but above the cars with none: second
        // place, a rating of 15, 1500 for damage and 100 for the wreck, no win, and an ad.
        Assert.Equal("Place № 2", Ui.text_player_number_finish.text);
        Assert.Equal("15", Ui.text_reward_rating.text);
        Assert.Equal("" + (150 * 10 + 100), Ui.text_reward_money.text);
        Assert.Equal(0, PlayerPrefs.GetInt("mode_game_win_0"));
        Assert.Contains("Ad: show interstitial", output.ToString());
    }

    [Fact]
    public void A_short_jump_earns_no_landing_bonus_and_raises_no_combo()
    {
        Race("track_2", 3);
        Go();
        var tricks = Player.GetComponent<Show_tricks>();
        var body = Player.GetComponent<Rigidbody>();
        // A low hop, 5 up and 20 forward, earns no clean landing, and a second hop within 10
        // frames leaves the combo factor at 1.
        body.velocity = Player.transform.forward * 20 + Vector3.up * 5;
        Do("frames 90");
        Assert.DoesNotContain("CLEAN LANDING", Ui.Text_tricks_info.text);
        body.velocity = Player.transform.forward * 20 + Vector3.up * 5;
        Do("frames 10");
        Assert.Equal(1, tricks.factor);
    }
}
