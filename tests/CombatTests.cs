// Weapons, collisions and wrecks, AI rivals, radar, health bars, FPS and effects.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests : Play
{
    /// <summary>
    /// Spawned copies carry the "(Clone)" suffix, so clones are counted by exact name across all
    /// live objects.
    /// </summary>
    static GameObject[] Named(string name) => Engine.Objects.Where(g => g.name == name).ToArray();

    [Fact]
    public void Rockets_home_and_hit_the_minigun_draws_trails_and_ammo_comes_from_upgrades()
    {
        // Upgrade slot 4 at level 2 with weapon choice 1 is expected to start the race with 20
        // rockets, as checked below.
        PlayerPrefs.SetInt("car_up_0_4", 2);
        PlayerPrefs.SetInt("weapon_select_0", 1);
        Race("track_1", 0);
        Go();
        Target(new Vector3(3, 0, 30));
        Assert.True(Shows("text_number_rocket: 20"));
        Do("frames 2");
        Assert.True(Ui.image_aim.activeSelf);
        // The aim image shrinks as the rival gets farther away: at 25 units its width should be 70
        // - 25 = 45, compared to three decimals.
        Assert.Equal(70 - Vector3.Distance(Player.transform.position, Car(1).transform.position), Ui.image_aim.GetComponent<RectTransform>().sizeDelta.x, 3);
        // Holding fire for a single frame must launch exactly one rocket, taking the count from 20
        // to 19.
        Do("pointer enter fire", "frames 1", "pointer exit fire");
        Assert.Single(Named("rocket(Clone)"));
        Assert.True(Shows("text_number_rocket: 19"));
        Do("frames 60");
        // At the 60 fps the FPS test reads back, the 60 frames are one second of flight; one hit
        // costs 10 HP, 100 to 90, and records the shooter's id on the target.
        Assert.Equal(90, Arms(1).Car_HP);
        Assert.Equal(Id(0), Arms(1).id_car_clash);
        Assert.True(Shows("text_info: Rocket hit!"));
        Assert.True(Shows("Text_damage_player: Damage dealt: 10"));
        Assert.True(Named("rocket(Clone)")[0].transform.Find("Explosion").gameObject.activeSelf);
        Assert.InRange(Ui.icon_rocket_fill.fillAmount, 0.45f, 0.6f);

        // The rival moves far to the right after the launch: the rocket turns after it and hits.
        Race("track_1", 0);
        Go();
        Target(new Vector3(3, 0, 30));
        Do("frames 2", "pointer enter fire", "frames 1", "pointer exit fire");
        Hold(1, new Vector3(45, 0, 28));
        // 150 frames give the rocket two and a half seconds to turn after the rival; HP 90 means
        // exactly one hit landed.
        Do("frames 150");
        Assert.Equal(90, Arms(1).Car_HP);

        PlayerPrefs.SetInt("car_up_0_5", 1);
        PlayerPrefs.SetInt("weapon_select_0", 2);
        Race("track_1", 0);
        Go();
        Target(new Vector3(3, 0, 30));
        Assert.True(Shows("text_number_bullet: 50"));
        // With auto fire on, the fire stick is hidden and 25 frames fire three bullets at 1 HP
        // each: HP goes from 100 to 97 and ammo from 50 to 47.
        Do("frames 2", "set auto_fire_toggle 1", "frames 25");
        Assert.False(Ui.VirtualJoystick_Fire.gameObject.activeSelf);
        Assert.Equal(97, Arms(1).Car_HP);
        Assert.True(Shows("text_number_bullet: 47"));
        var trail = Named("trail(Clone)")[0].GetComponent<LineRenderer>();
        // The trail is a two-point line from the muzzle point to where the shot met the rival, 2.4
        // to 2.6 units from its centre rather than at it.
        Assert.Equal(2, trail.positions.Length);
        Assert.Equal(Player.transform.Find("gun_bullet/point_spawn_bullet").position, trail.positions[0]);
        Assert.InRange(Vector3.Distance(trail.positions[1], Car(1).transform.position), 2.4f, 2.6f);
        Assert.True(Arms(0).RIFLE_fire.activeSelf);
    }

    [Fact]
    public void A_ram_damages_by_speed_and_side_and_a_wreck_explodes_scores_and_respawns()
    {
        // Speed 300 and acceleration 7800, the top of the menu's acceleration bar, make one ram
        // enough to wreck a rival left with 5 HP.
        PlayerPrefs.SetInt("car_max_speed", 300);
        PlayerPrefs.SetInt("car_acceleration", 7800);
        Race("track_1", 0);
        Go();
        Target(new Vector3(0, 0, 30));
        Arms(1).Car_HP = 5;
        // The spawn point is read before the ram so that the respawn can be compared with it at
        // the end.
        Vector3 spawn = Ui.point_spawn_car.transform.GetChild(1).position;
        Do("pointer enter gas");
        Assert.True(Until(() => Arms(1).Car_HP < 5, 5));
        // The rival drops from 5 to 0 while the ramming car loses one point, so its bar reads 99 /
        // 100 = 0.99.
        Assert.Equal(0, Arms(1).Car_HP);
        Assert.Equal(99, Arms(0).Car_HP);
        Assert.True(Shows("Text_loss_HP: -1"));
        Assert.True(Shows("text_info: Wrecked!"));
        Assert.Equal(Color.red, Ui.text_info.color);
        Do("frames 2");
        Assert.True(Arms(1).Explosion.activeSelf);
        Assert.All(Arms(1).wheel_mesh, w => Assert.False(w.gameObject.activeSelf));
        Assert.Equal(4, Named("pref_wheel_sedan(Clone)").Length);
        // The wreck slows the game to 0.3 of normal speed until the rival respawns, when it is
        // back to 1.
        Assert.Equal(0.3f, Time.timeScale);
        Assert.True(Shows("Text_point_number: 1/5"));
        Assert.Equal(1, Mode.player_info.First(p => p.id_car == Id(0)).points);
        Assert.True(Shows("Text_damage_player: Damage dealt: 6"));
        Assert.True(Shows("Image_HP_car: fill 0.99"));
        Do("pointer exit gas");
        // The rival comes back with full HP within 0.01 units of its spawn, with the explosion off
        // and the wheels shown again.
        Assert.True(Until(() => Arms(1).Car_HP == 100, 8));
        Assert.Equal(1, Time.timeScale);
        Assert.InRange(Vector3.Distance(spawn, Car(1).transform.position), 0, 0.01f);
        Assert.False(Arms(1).Explosion.activeSelf);
        Assert.All(Arms(1).wheel_mesh, w => Assert.True(w.gameObject.activeSelf));
    }

    [Fact]
    public void Rivals_chase_rivals_follow_waypoints_pass_the_bomb_and_return_when_stuck()
    {
        Race("track_1", 0);
        Go();
        // Nobody steers here, so any rival losing HP shows that rivals attack on their own.
        Assert.True(Until(() => Enumerable.Range(1, 4).Any(i => Arms(i).Car_HP < 100), 30));

        Race("track_1", 0);
        Go();
        Target(new Vector3(300, 0, 300));
        // With control on but top speed 0 and velocity cleared, the rival cannot move; after 1230
        // frames, 20.5 seconds at 60 fps, it must be back at its spawn.
        Car(1).GetComponent<RCCCarControllerV2>().canControl = true;
        Car(1).GetComponent<RCCCarControllerV2>().maxspeed = 0;
        Car(1).GetComponent<Rigidbody>().Sleep();
        Do("frames 1230");
        Assert.InRange(Vector3.Distance(Ui.point_spawn_car.transform.GetChild(1).position, Car(1).transform.position), 0, 0.01f);

        // Every rival makes its three laps within four minutes; the idle player's car is no obstacle.
        Race("track_3", 8, goal: 3);
        Go();
        // A disabled SphereCollider is left out of contacts and rays, so rivals drive through the
        // idle player's car.
        Player.GetComponent<SphereCollider>().enabled = false;
        // 14400 frames at 60 fps are the four minutes, and each rival needs at least 12 points.
        Do("frames 14400");
        Assert.All(Mode.player_info.Where(p => p.id_car != Id(0)), p => Assert.True(p.points >= 12));

        // A rival stuck in a race turns to the waypoint it is heading for.
        Race("track_3", 8);
        Go();
        var points = Ui.point_track_trick.transform;
        HoldAll();
        Car(1).GetComponent<RCCCarControllerV2>().canControl = true;
        Car(1).GetComponent<RCCCarControllerV2>().maxspeed = 0;
        // Visiting waypoints 0 to 5 in order, two frames each, leaves waypoint 6 as the next
        // target; the car is then turned to face directly away from it.
        for (int k = 0; k < 6; k++) { Car(1).transform.position = points.GetChild(k).position; Do("frames 2"); }
        Car(1).transform.rotation = Quaternion.LookRotation(Car(1).transform.position - points.GetChild(6).position);
        Do("frames 1260");
        var heading = Quaternion.LookRotation(points.GetChild(6).position - Car(1).transform.position).eulerAngles.y;
        // After 1260 frames, 21 seconds, the car's yaw must be within one degree of the bearing to
        // waypoint 6.
        Assert.InRange(Turn(Car(1).transform.eulerAngles.y, heading), -1, 1);

        Race("track_1", 5);
        Go();
        var first = Enumerable.Range(0, 5).First(i => Arms(i).bomb);
        Assert.True(Until(() => !Arms(first).bomb, 40));
    }

    [Fact]
    public void Radar_puts_an_arrow_on_each_live_rival_edge_arrows_out_of_range_none_for_wrecks()
    {
        Race("track_1", 0);
        Go();
        // Rivals 1 to 4 stand at x = -15, -5, 5 and 15; rival 4 is then moved 80 units ahead, out
        // of radar range.
        for (int i = 1; i < 5; i++) Hold(i, new Vector3(10 * i - 25, 0, 20));
        Hold(4, new Vector3(0, 0, 80));
        Do("frames 62");
        var arrows = Named("arrow(Clone)");
        var borders = Named("arrow_border(Clone)");
        Assert.Equal(5, arrows.Length);
        Assert.Equal(4, borders.Length);
        // In the stub's layer list these names sit at indexes 8 and 9.
        int radarLayer = LayerMask.NameToLayer("Radar"), hidden = LayerMask.NameToLayer("Invisible");
        // Arrows sit exactly on their car's x and z, so each car's arrow is picked out by
        // position.
        var onCar1 = arrows.Single(a => a.transform.position.x == Car(1).transform.position.x && a.transform.position.z == Car(1).transform.position.z);
        // The near rival's arrow shows on the radar layer and the far one's is hidden; only one
        // border arrow, the far rival's edge marker, is shown.
        Assert.Equal(radarLayer, onCar1.layer);
        var onCar4 = arrows.Single(a => a.transform.position.x == Car(4).transform.position.x && a.transform.position.z == Car(4).transform.position.z);
        Assert.Equal(hidden, onCar4.layer);
        Assert.Single(borders, b => b.layer == radarLayer);
        Do("click paused_button 0", "click paused_button 0", "frames 62");
        Assert.Equal(5, Named("arrow(Clone)").Length);
        Rocket(1, 200);
        Do("frames 2");
        // Once car 1 is wrecked its arrow hides too, and the hidden border count stays at three,
        // so the wreck gets no edge arrow either.
        Assert.Equal(hidden, onCar1.layer);
        Assert.Equal(3, borders.Count(b => b.layer == hidden));

        PlayerPrefs.SetInt("show_minimap", 1);
        Race("track_1", 0);
        Go();
        Do("frames 2");
        Assert.False(Ui.radar.activeSelf);
    }

    [Fact]
    public void Health_bars_face_the_camera_fade_with_distance_and_far_cars_hide_weapons_and_wheels()
    {
        PlayerPrefs.SetInt("weapon_select_0", 1);
        Race("track_1", 0);
        Go();
        Hold(1, new Vector3(0, 0, 20));
        Hold(2, new Vector3(0, 0, 60));
        Do("frames 60");
        var near = Car(1).transform.Find("hp_bar").GetComponent<Look_at>();
        var far = Car(2).transform.Find("hp_bar").GetComponent<Look_at>();
        // The bar at 20 units is fully opaque and the one at 60 is fully transparent.
        Assert.Equal(1, near.transparency_image);
        Assert.Equal(0, far.transparency_image);
        Vector3 look = Camera.main.transform.position - near.transform.position;
        Assert.Equal(Quaternion.LookRotation(look).eulerAngles.y, near.transform.eulerAngles.y, 1);
        // The car 60 units away hides its launcher and wheels, the one at 20 keeps its launcher,
        // and the player's own bar stays off.
        Assert.False(Arms(2).gun_rocket.activeSelf);
        Assert.All(Arms(2).wheel_mesh, w => Assert.False(w.gameObject.activeSelf));
        Assert.True(Arms(1).gun_rocket.activeSelf);
        Assert.False(Player.transform.Find("hp_bar").gameObject.activeSelf);

        Race("track_1", 5);
        Go();
        var bomb = Named("bomb(Clone)")[0].GetComponent<bomb_arrow_look_at>();
        Vector3 toCamera = Camera.main.transform.position - bomb.arrow.position;
        Assert.Equal(Quaternion.LookRotation(toCamera).eulerAngles.y, bomb.arrow.eulerAngles.y, 1);
    }

    [Fact]
    public void Fps_display_shows_frame_time_and_rate()
    {
        Race("track_1", 0);
        Do("frames 120");
        // After 120 frames at 60 fps, the frame time reads 1000 / 60 = 16.7 ms.
        Assert.True(Shows("textFPS: 16.7 ms (60 fps)"));
    }

    [Fact]
    public void Hit_effects_switch_off_or_go_and_the_shot_trail_fades_out()
    {
        PlayerPrefs.SetInt("car_up_0_5", 1);
        PlayerPrefs.SetInt("weapon_select_0", 2);
        PlayerPrefs.SetInt("quality_graphics", 1);
        Race("track_1", 0);
        Go();
        Target(new Vector3(3, 0, 30));
        Do("frames 2", "pointer enter fire", "frames 1", "pointer exit fire");
        // Single fails unless the one shot made exactly one trail and one hit effect.
        var trail = Named("trail(Clone)").Single();
        var hit = Named("hit_bullets(Clone)").Single();
        Do("frames 30");
        Assert.InRange(trail.GetComponent<TrailInstance>().currentColor.a, 0f, 0.5f);
        Do("frames 40");
        // A destroyed object converts to false, so these checks find the hit effect gone after 70
        // frames and the trail after 130.
        Assert.False(hit);
        Do("frames 60");
        Assert.False(trail);

        // The rival is placed 5.5 units ahead of the player and driven at it at 25 units per
        // second, so the two meet within four frames.
        Car(1).transform.position = Player.transform.position + Player.transform.rotation * new Vector3(0, 0, 5.5f);
        Car(1).GetComponent<Rigidbody>().velocity = Player.transform.rotation * new Vector3(0, 0, -25);
        Do("frames 4");
        var sparkles = Named("Sparkles(Clone)");
        Assert.Equal(2, sparkles.Length);
        Assert.Equal(2, Named("Sparkles_glass(Clone)").Length);
        Do("frames 62");
        Assert.Empty(Named("Sparkles(Clone)"));
        Assert.Empty(Named("Sparkles_glass(Clone)"));
    }
}
