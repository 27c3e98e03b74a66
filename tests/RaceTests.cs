// Race setup, countdown, driving and the pause menu.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceTests : Play
{
    [Fact]
    public void Setup_places_the_chosen_car_and_four_rivals_applies_settings_and_holds_them()
    {
        // These are the settings read at setup: sound, volume, graphics quality and the two camera
        // sliders.
        PlayerPrefs.SetInt("sound", 1);
        PlayerPrefs.SetFloat("volume", 0.4f);
        PlayerPrefs.SetInt("quality_graphics", 2);
        PlayerPrefs.SetFloat("camera_setting_dist", 0.5f);
        PlayerPrefs.SetFloat("camera_setting_height", 0.25f);
        // Deathmatch on the first track with car 2, control scheme 1 and a goal of 6.
        Race("track_1", 0, goal: 6, car: 2, control: 1);
        var ids = new System.Collections.Generic.HashSet<int>();
        for (int i = 0; i < 5; i++)
        {
            var rcc = Car(i).GetComponent<RCCCarControllerV2>();
            ids.Add(rcc.ID_Car);
            // Slot 0 is the human car and the only one with VehicleDamage, and every car waits,
            // unable to move, on its own spawn point.
            Assert.Equal(i > 0, rcc.AIController);
            Assert.False(rcc.canControl);
            Assert.Equal(Ui.point_spawn_car.transform.GetChild(i).position, Car(i).transform.position);
            Assert.Equal(i == 0, (bool)Car(i).GetComponent<VehicleDamage>());
        }
        // Five different car ids, with the player's being the chosen car 2.
        Assert.Equal(5, ids.Count);
        Assert.Equal(2, Player.GetComponent<RCCCarControllerV2>().ID_Car);
        Assert.False(Player.GetComponent<AI_car>());
        Assert.Same(Player.transform, Scene<RCCCarCamera>().playerCar);
        // With sound set to 1 the listener is paused and the volume is 0.4.
        Assert.True(AudioListener.pause);
        Assert.Equal(0.4f, AudioListener.volume);
        // Quality 2 gives a far clip plane of 260 and soft shadows.
        Assert.Equal(260, Camera.main.farClipPlane);
        Assert.Equal(LightShadows.Soft, Ui.Directional_light.shadows);
        Assert.True(Ui.auto_fire_toggle.gameObject.activeSelf);
        // Sliders of 0.5 and 0.25 give a distance of 5.5 and a height of 2.25; with the pause
        // test's 0.5 giving 2.5, the height fits 2 plus the setting.
        Assert.Equal(5.5f, Scene<RCCCarCamera>().distance);
        Assert.Equal(2.25f, Scene<RCCCarCamera>().height);
        // Scheme 1 shows the second control panel, set to the steering wheel.
        Assert.True(Ui.panel_control[1].activeSelf);
        Assert.False(Ui.panel_control[0].activeSelf);
        Assert.Equal(VirtualJoystick.TypeCarControl.SteeringWheel, Ui.VirtualJoystick_SteerInput.CarControl);
        Assert.True(Shows("Text_info_condition_game: 6 wrecks to win"));
        Assert.True(Shows("Text_info_paused_panel: Deathmatch"));
        Assert.True(Shows("text_click_to_continue: Tap to continue"));
    }

    [Fact]
    public void Countdown_shows_3_2_1_GO_then_the_controls_and_lets_the_cars_go()
    {
        Race("track_1", 1);
        // The steps 3, 2, 1 and GO! come 60 frames apart, and the cars stay held through GO!.
        Do("click click_to_continue");
        Assert.True(Shows("text_countdown_start_race: 3"));
        Do("frames 61");
        Assert.True(Shows("text_countdown_start_race: 2"));
        Do("frames 60");
        Assert.True(Shows("text_countdown_start_race: 1"));
        Do("frames 60");
        Assert.True(Shows("text_countdown_start_race: GO!"));
        Assert.False(Player.GetComponent<RCCCarControllerV2>().canControl);
        // A second after GO! the controls, radar and info appear, all five cars can move, and the
        // 30-second timer starts.
        Do("frames 61");
        Assert.False(Ui.panel_paused.activeSelf);
        Assert.True(Ui.panel_control[0].activeInHierarchy);
        Assert.True(Ui.radar.activeSelf);
        Assert.True(Ui.panel_info.activeSelf);
        Assert.True(Shows("Text_point_number: 5/5"));
        Assert.True(Shows("Text_timer_hit: 30"));
        for (int i = 0; i < 5; i++) Assert.True(Car(i).GetComponent<RCCCarControllerV2>().canControl);
        Do("frames 60");
        Assert.True(Shows("Text_timer_hit: 29"));
    }

    [Fact]
    public void Pedals_arrows_wheel_and_tilt_drive_the_players_car()
    {
        Race("track_2", 3);
        Go();
        HoldAll();
        var car = Player.transform;
        var rcc = Player.GetComponent<RCCCarControllerV2>();
        Vector3 start = car.position;
        // An unknown field name is only logged, and 120 frames of gas bring the speed past 20 and
        // the car more than 5 units from its start.
        Do("pointer down gas", "set no_field 1", "frames 120");
        Assert.Contains("no object no_field", output.ToString());
        Assert.True(rcc.speed > 20);
        Assert.True(car.InverseTransformPoint(start).z < -5);
        // Half a second on the right arrow turns the car by 5 to 60 degrees, and braking then
        // stops it.
        Do("pointer down right", "frames 30");
        float yaw = car.eulerAngles.y;
        Assert.InRange(Turn(0, yaw), 5, 60);
        Do("pointer up right", "pointer up gas", "pointer down brake", "frames 90");
        Assert.True(rcc.speed < 1);

        Race("track_2", 3, control: 1);
        Go();
        // On the wheel scheme a touch at 150, 300 steers left, between -0.5 and -0.3.
        Do("pointer down steering_wheel", "touch 150 300 0 0", "pointer down gas", "frames 60");
        Assert.InRange(Ui.steerInput, -0.5f, -0.3f);
        Assert.InRange(Turn(0, Player.transform.eulerAngles.y), -60, -2);
        // Under the wheel on the left, lifted, then a new touch under it on the right.
        Do("touch 150 100 0 0", "frames 1", "pointer up steering_wheel", "pointer down steering_wheel", "touch 350 100 0 0", "frames 1");
        // Lifting and touching again resets the wheel, so the steer input goes back to 0.
        Assert.Equal(0, Ui.steerInput);

        Race("track_2", 3, control: 2);
        Go();
        // On the tilt scheme a tilt of 0.5 gives 0.8 and a tilt of 1.2 gives 1.6.
        Do("tilt 0.5", "frames 1");
        Assert.Equal(0.8f, Ui.steerInput, 3);
        Do("tilt 1.2", "frames 1");
        Assert.Equal(1.6f, Ui.steerInput, 3);
    }

    [Fact]
    public void Pause_menu_pauses_sets_the_camera_and_quits_to_car_choice()
    {
        Race("track_1", 0);
        // The Continue label appears only once the pause button has been used.
        Assert.False(Shows("Text_button_continue: Continue"));
        Go();
        // Button 0 pauses: time stops and the pause panel replaces the radar.
        Do("click paused_button 0");
        Assert.True(Shows("Text_button_continue: Continue"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(Ui.panel_paused.activeSelf);
        Assert.False(Ui.radar.activeSelf);
        Assert.True(Shows("Text_info_paused_panel: Pause"));
        // Button 1 opens the camera settings; button 3 stores the sliders and applies them while
        // time stays stopped.
        Do("click paused_button 1");
        Assert.True(Ui.paused_setting.activeSelf);
        Do("set Slider_dist 1", "set Slider_height 0.5", "click paused_button 3");
        Assert.Equal(1f, PlayerPrefs.GetFloat("camera_setting_dist"));
        Assert.Equal(2.5f, Scene<RCCCarCamera>().height);
        Assert.Equal(0, Time.timeScale);
        // Button 4 brings the distance back to 0.5, which is 5.5 on the camera.
        Do("click paused_button 4");
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("camera_setting_dist"));
        Assert.Equal(5.5f, Scene<RCCCarCamera>().distance);
        // Button 0 again resumes time at normal speed.
        Do("click paused_button 0");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Ui.panel_paused.activeSelf);
        // Button 2 leaves for the menu's car choice and clears with_game.
        Do("click paused_button 2", "frames 2");
        Assert.Equal("menu", Engine.LoadedLevel);
        Assert.True(Scene<menu>().interface_select_car.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("with_game"));
    }
}
