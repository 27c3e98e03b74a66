/*
 * Scores trick points for the player's car in game modes 3 and 4 and shows them on the HUD. Update
 * tracks a segment that begins when car_controller.ground turns true. Over the segment it scores
 * the distance from its start and one bonus for a roll between 80 and 100 degrees, and adds a
 * landing bonus when the segment ends. Segments chained while the combo timer still runs raise the
 * multiplier. When the timer runs out, the total times the multiplier goes into point_tricks and
 * on to mode_game through add_crash_point.
 */
using UnityEngine;
using UnityEngine.UI;

public class Show_tricks : MonoBehaviour {

    [HideInInspector]
    public float points;

    [HideInInspector]
    public float point_tricks;
    float point_landing_car;
    [HideInInspector]
    public float point_tricks_temp;

    float distance_jump_sum;
    float distance_jump_temp;
    [HideInInspector]
    public float timer_reset_factor;
    float timer_reset_factor_temp;
    
    float _point_tricks;

    float timer_ground_touching;
    [HideInInspector]
    public float distance_jump;

    [HideInInspector]
    public int factor_coup_temp;
    [HideInInspector]
    public int factor_coup;

    [HideInInspector]
    public int factor;
    
    /// <summary>
    /// Default labels, replaced in Start by the current language's entries from
    /// Localization.text_show_tricks.
    /// </summary>
    string text_tricks = "Трюки";
    string text_jump = "ПРЫЖОК";
    string text_successful_landing = "УСПЕШНОЕ ПРИЗЕМЛЕНИЕ";
    string text_combo = "COMBO";
    string text_coup = "ПЕРЕВОРОТ";

    bool jump;

    Text Text_tricks_info;
    Text Text_tricks_numbers;
    Text Text_time_left_number;
    Image Image_polosa_time_trick_fill;

    RCCCarControllerV2 car_controller;
    UI_elements UI_elements_scr;
    mode_game mode_game_scr;

    int id_car_select;

    Vector3 start_pos_jump;
    Transform my_transform;

    void Start () {
        car_controller = GetComponent<RCCCarControllerV2>();
        int mode_game = PlayerPrefs.GetInt("mode_game");
        id_car_select = PlayerPrefs.GetInt("id_car_select");
        // Only the player's car in modes 3 and 4 keeps this component; on any other car it removes
        // itself.
        if (!car_controller.AIController & (mode_game >= 3 & mode_game <= 4))
        {
            my_transform = transform;
            UI_elements_scr = Camera.main.GetComponent<UI_elements>();
            mode_game_scr = Camera.main.GetComponent<mode_game>();
            Text_time_left_number = UI_elements_scr.Text_time_left_number;
            Text_tricks_numbers = UI_elements_scr.Text_tricks_numbers;
            Text_tricks_info = UI_elements_scr.Text_tricks_info;
            Image_polosa_time_trick_fill = UI_elements_scr.Image_polosa_time_trick_fill;
            timer_reset_factor = 0f;
            factor = 1;
            // As after a landing, so a flip on the first jump counts.
            factor_coup_temp = 99;
        }
        else Destroy(this);

        #region of Localization
        // These arrays are filled by Localization.Awake, so that component must have awoken before
        // this Start runs.
        text_tricks = Localization.text_show_tricks[0];
        text_jump = Localization.text_show_tricks[1];
        text_successful_landing = Localization.text_show_tricks[2];
        text_combo = Localization.text_show_tricks[3];
        text_coup = Localization.text_show_tricks[4];
        #endregion
    }
	
	void Update () {

        #region of calculate tricks
        if (car_controller.ground)
        {
            if (!jump)
            {
                start_pos_jump = my_transform.position;
                // A new segment raises the multiplier only while the previous combo timer is still
                // running and the last distance exceeded 30 units, capped at 4.
                if ((timer_reset_factor > 0f) & (distance_jump > 30f) & (factor < 4))
                {
                    factor++;
                }
                jump = true;
            }
            // Once timer_ground_touching has run down, the combo timer is refilled every frame to
            // 2.5 s plus 0.1 s per multiplier step (2.8 s at 3X). It therefore only drains in the
            // other branch.
            if (timer_ground_touching <= 0f)
            {
                if (distance_jump > 5f)
                {
                    Text_tricks_numbers.gameObject.SetActive(true);
                    Image_polosa_time_trick_fill.gameObject.SetActive(true);
                    Text_tricks_info.gameObject.SetActive(true);
                }
                timer_reset_factor = (2.5f + (factor * 0.1f));
                timer_reset_factor_temp = timer_reset_factor;
            }
            else timer_ground_touching -= Time.deltaTime;

            distance_jump = Vector3.Distance(start_pos_jump, my_transform.position);

            // distance_jump_temp holds the largest distance reached so far, so only new gains
            // score: distances of 10, 25, 20 and 30 add 10, 15, 0 and 5 points.
            if (distance_jump_temp < distance_jump) 
            {
                point_tricks_temp += (distance_jump - distance_jump_temp);
                distance_jump_sum += (distance_jump - distance_jump_temp);
                distance_jump_temp = distance_jump;
            }
            if (transform.eulerAngles.z > 80f & transform.eulerAngles.z < 100f) 
            {
                // Setting factor_coup_temp to the new count blocks further flip bonuses in the
                // same segment; the reset to 99 at segment end allows one again.
                if (factor_coup != factor_coup_temp) 
                {
                    factor_coup += 1;
                    point_tricks_temp += 100;
                    factor_coup_temp = factor_coup;
                }
            }
        }
        else
        {
            timer_ground_touching = 0.5f;
            if (jump)
            {
                // The landing bonus needs a scoring segment longer than 40 units. It adds
                // landing_car times 50, so 2.4 gives 120.
                if (car_controller.landing_car > 1f)
                {
                    if (point_tricks_temp > 0 & distance_jump_temp > 40f) 
                    {
                        point_landing_car += (car_controller.landing_car * 50);
                        point_tricks_temp += (car_controller.landing_car * 50);
                    }
                }
                factor_coup_temp = 99;
                distance_jump_temp = 0;
                jump = false;
            }
            if (timer_reset_factor <= 0)
            {
                Text_tricks_numbers.gameObject.SetActive(false);
                Image_polosa_time_trick_fill.gameObject.SetActive(false);
                Text_tricks_info.gameObject.SetActive(false);
                if (distance_jump > 0) 
                {
                    // Banks the combo: 230 points at 3X adds 690, truncated to an integer, and
                    // every combo counter then starts over.
                    point_tricks += (int)(point_tricks_temp * factor);
                }
                factor = 1;
                factor_coup = 0;
                distance_jump = 0;
                point_tricks_temp = 0;
                point_landing_car = 0;
                timer_reset_factor_temp = 0;
                _point_tricks = 0;
                distance_jump_sum = 0;
            }
            else timer_reset_factor -= Time.deltaTime;
        }
        #endregion

        #region of update print
        if ((point_tricks_temp > 1) & timer_reset_factor > 0f)
        {
                // The shown number eases toward its target at a rate of 5 per second, snaps to it
                // when within 5, and is rounded so no fractions show.
                if (_point_tricks != point_tricks_temp * factor) 
                {
                    _point_tricks = Mathf.Lerp(_point_tricks, (point_tricks_temp * factor), Time.deltaTime * 5f);
                    if (Mathf.Abs(_point_tricks - point_tricks_temp * factor) < 5) _point_tricks = point_tricks_temp * factor;
                    _point_tricks = Mathf.Round(_point_tricks);
                }
                Text_tricks_numbers.text = (text_tricks + ": " + (_point_tricks)) + (factor > 1 ? "(" + factor + "X)" : string.Empty);
                Text_tricks_info.text = (distance_jump_sum > 1f ? text_jump + "(" + Mathf.Round((distance_jump_sum)) + "m)" : string.Empty) + (point_landing_car > 0f ? " + " + text_successful_landing + "(" + (point_landing_car) + ")" : string.Empty) + (factor > 1 ? " + " + text_combo + "(" + factor + "X)" : string.Empty) + (factor_coup > 0 ? " + " + text_coup + "(" + factor_coup + "X)" : string.Empty);
                Image_polosa_time_trick_fill.fillAmount = timer_reset_factor / timer_reset_factor_temp;
        }
        #endregion

        #region of add score
        // Points are sent when point_tricks differs from points, or is nonzero while the static
        // mode_game.timer_hit is at most 1; both fields are then cleared.
        if (point_tricks != points || (mode_game.timer_hit <= 1f && point_tricks != 0f))
        {
            mode_game_scr.add_crash_point(id_car_select, (int)point_tricks);
            point_tricks = 0;
            points = 0;
        }
        #endregion
    }
}
