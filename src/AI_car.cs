/*
 * Computes gas, brake, steer and fire values for a bot car each frame and leaves them in public
 * fields for other components to read. Start reads the game mode from PlayerPrefs, tunes the ray
 * sensors and, in waypoint modes, collects the waypoints. Update first runs sensor_AI, which sets
 * steering and may start a reversal, then one mode-specific routine that sets throttle, brake and
 * fire. The shared reverce flag is raised by sensor_AI or the bomb routine and cleared one second
 * later by rev. RelativeWaypointPosition is written by the mode routine and read by sensor_AI on
 * the next frame.
 */
using UnityEngine;
using System.Collections;

public class AI_car : MonoBehaviour
{
    /// <summary>
    /// Set to 1 while the current target sits inside the firing box ahead, otherwise 0; it is only
    /// updated while a weapon is held.
    /// </summary>
    [HideInInspector] public float fireInput;
    /// <summary>
    /// Ranges from -1 (reversing) to 1 (full throttle); the waypoint routines use smaller values
    /// such as 0.3 or 0.4 near a waypoint.
    /// </summary>
    [HideInInspector] public float gasInput;
    [HideInInspector] public float brakeInput;
    /// <summary>
    /// Comes from x / magnitude of RelativeWaypointPosition, so it stays within -1..1 and takes the
    /// sign of the goal's sideways offset; the routines treat |steerInput| reaching 1 as full lock
    /// and cut gas then.
    /// </summary>
    [HideInInspector] public float steerInput;
    /// <summary>
    /// Countdown in seconds between target reselections; the frame on which it reaches zero only
    /// picks a target and leaves the driving inputs untouched.
    /// </summary>
    [HideInInspector] public float timer_select_id_target;

    /// <summary>
    /// Yaw offset of the two side rays from straight ahead; set to 45 in modes above 7.
    /// </summary>
    public float sensorRayAngle;
    /// <summary>
    /// Reach of the centre ray; the side rays reach 60% of it, so 20 gives side rays of 12.
    /// </summary>
    public float sensorLength;
    /// <summary>
    /// Height above the car's pivot from which all three rays start.
    /// </summary>
    private float heightRay;

    /// <summary>
    /// Each sensor holds 0 for no hit, 1 for a hit on anything not tagged "car", and 2 for a hit on
    /// a "car".
    /// </summary>
    private float sensor_center;
    private float sensor_left;
    private float sensor_right;

    /// <summary>
    /// Seconds the car must stay blocked before it reverses; reset to 2, or to 0 in modes 5–7 so
    /// that blocking there triggers reversal on the next frame.
    /// </summary>
    private float timer_rev;
    /// <summary>
    /// Countdown of continuous slow driving before the car is reset: 20 seconds in modes up to 7
    /// and 3 seconds in race_bots_AI.
    /// </summary>
    private float timer_resp;

    /// <summary>
    /// Index into target in the derby and bomb modes, or into point_target in the waypoint modes;
    /// it starts at 99 and is set to 0 in the waypoint modes.
    /// </summary>
    private int id_target;
    private int mode_game_id;
    /// <summary>
    /// Kept apart from id_target so the race routine can shoot at one car while still following its
    /// waypoint index.
    /// </summary>
    private int id_target_race;
    private bool bomb_car;
    /// <summary>
    /// True for one second after a reversal starts; while set, every routine brakes, applies
    /// negative gas and counter-steers, and sensor_AI leaves the steering alone.
    /// </summary>
    private bool reverce;

    /// <summary>
    /// Filled from weaponry_scr.target on the first frame it is found empty; no driving happens on
    /// that frame.
    /// </summary>
    [HideInInspector] public Transform[] target;
    /// <summary>
    /// Waypoints in child order of point_track_trick, rebuilt in Start for modes 3–4 and above 7.
    /// </summary>
    public Transform[] point_target;
    private Transform point_track_trick;

    /// <summary>
    /// The current goal in the car's local space, with its height replaced by the car's own y; z
    /// &gt; 0 means ahead and x &gt; 0 means to the right.
    /// </summary>
    private Vector3 RelativeWaypointPosition;
    private Vector3 start_pos;
    private Transform my_transform;
    private weaponry weaponry_scr;
    private RCCCarControllerV2 car_control;

    void Start()
    {

        my_transform = transform;
        weaponry_scr = GetComponent<weaponry>();
        car_control = GetComponent<RCCCarControllerV2>();
        // GetInt returns 0 when "mode_game" was never stored, and 0 falls into the branches for
        // modes up to 2.
        mode_game_id = PlayerPrefs.GetInt("mode_game");
        
        timer_select_id_target = 0;
        timer_rev = 2;
        id_target = 99;

        timer_resp = 20;
        heightRay = 0.5f;

        start_pos = my_transform.position;

        // True for modes 3 and 4 and for every mode above 7, which are the modes that drive along
        // waypoints.
        if ((mode_game_id > 2 && mode_game_id < 5) || mode_game_id > 7)
        {
            point_track_trick = weaponry_scr.UI_elements_scr.point_track_trick.transform;
            if (point_track_trick != null)
            {
                point_target = new Transform[point_track_trick.transform.childCount];

                for (int i = 0; i < point_track_trick.transform.childCount; i++)
                {
                    point_target[i] = point_track_trick.transform.GetChild(i);
                }
            }

            // Waypoint driving always starts at the first child.
            id_target = 0;
        }

        if (mode_game_id >= 5 && mode_game_id <= 7)
        {
            heightRay = 2;
            sensorLength = 20;
        }

        // Runs after the other branches, so its ray settings win for modes above 7.
        if (mode_game_id > 7)
        {
            heightRay = 0.5f;
            sensorLength = 8;
            sensorRayAngle = 45;
        }
    }

    void Update()
    {

        // While the car has no HP or cannot be controlled, the AI is skipped entirely and the
        // inputs keep their last values.
        if (weaponry_scr.Car_HP > 0 && car_control.canControl == true)
        {

            if (mode_game_id <= 7)
            {
                // The countdown only runs while speed is below 5, and any faster frame restores it
                // to 20. The car must therefore crawl for 20 unbroken seconds before it is moved
                // back to its start position with zero rotation.
                if (timer_resp > 0 && car_control.speed < 5)
                {
                    timer_resp -= Time.deltaTime;
                    if (timer_resp <= 0)
                    {
                        my_transform.position = start_pos;
                        my_transform.eulerAngles = new Vector3(0, 0, 0);
                        timer_resp = 20;
                    }
                }
                else { timer_resp = 20; }
            }

            // Runs before the mode routine, so the routine can override steering on reversal
            // frames, and the sensors steer with the goal computed on the previous frame.
            sensor_AI();

            if (mode_game_id <=2)
            {
                if (target.Length <= 0) { target = weaponry_scr.target; }
                else
                {
                    derbyBotsAI();
                }
            }

            if (mode_game_id == 3 || mode_game_id == 4)
            {
                tricks_botAI();
            }

            if (mode_game_id >= 5 && mode_game_id <= 7)
            {
                // Read every frame before the routine runs, so the choice between chasing and
                // keeping away follows the bomb as it changes hands.
                bomb_car = weaponry_scr.bomb;
                if (target.Length <= 0) { target = weaponry_scr.target; }
                else
                {
                   bomb_transfer_botAI();
                }
            }

            if (mode_game_id > 7)
            {
                race_bots_AI();
            }
        }
    }

    /// <summary>
    /// Picks an opponent every 3 seconds and between picks drives straight at it, braking to turn
    /// when the target falls behind at speed and firing when it enters the firing box.
    /// </summary>
    void derbyBotsAI()
    {
        if (timer_select_id_target <= 0)
        {
            // The distance to entry 0 serves as the baseline in the closer-target test below.
            float dist = Vector3.Distance(my_transform.position, weaponry_scr.target[0].position);
            // A random pick is kept if that car still has HP.
            int _r = Random.Range(0, target.Length);

            if (weaponry_scr.target[_r].root.GetComponent<weaponry>().Car_HP > 0)
            {
                id_target = _r;
            }
            else
            {
                // Falls back to the first living car in front (local z > 0), otherwise the first
                // living car closer than entry 0; if neither exists, id_target keeps its previous
                // value.
                for (int i = 0; i < weaponry_scr.target.Length; i++)
                {
                    if (transform.InverseTransformPoint(weaponry_scr.target[i].position).z > 0 && weaponry_scr.target[i].root.GetComponent<weaponry>().Car_HP > 0)
                    {
                        id_target = i;
                        break;
                    }
                    else
                    if (weaponry_scr.target[i].root.GetComponent<weaponry>().Car_HP > 0 && dist > Vector3.Distance(my_transform.position, weaponry_scr.target[i].position))
                    {
                        id_target = i;
                        break;
                    }
                }
            }

            timer_select_id_target = 3;
        }
        else
        {
            timer_select_id_target -= Time.deltaTime;
            // Flattening the target to the car's height keeps height differences out of the ahead
            // test and the steering ratio.
            RelativeWaypointPosition = transform.InverseTransformPoint(weaponry_scr.target[id_target].position.x, transform.position.y, weaponry_scr.target[id_target].position.z);

            brakeInput = 0f;
            // Full gas unless at full lock or reversing. A target behind at speed above 50 (for
            // example 60) gives gas 0 and brake 1 instead, which tightens the turn.
            if (Mathf.Abs(steerInput) < 1 && reverce == false)
            {
                if (RelativeWaypointPosition.z < 0 && car_control.speed > 50)
                {
                    gasInput = 0f;
                    brakeInput = 1f;
                }
                else { gasInput = 1; }
            }
            else { gasInput = 0; }

            // While reversing, steer is 0.8 for a target on the left and -0.8 for one on the
            // right, whichever way it lies ahead or behind, with gas -1 and brake 1.
            if (reverce)
            {
                brakeInput = 1f;
                if (RelativeWaypointPosition.z > 0)
                {
                    if (RelativeWaypointPosition.x < 0)
                    { steerInput = 0.8f; }
                    else
                    { steerInput = -0.8f; }
                }
                else
                { if (RelativeWaypointPosition.x < 0)
                    { steerInput = 0.8f; }
                    else
                    { steerInput = -0.8f; }
                }

                gasInput = -1f;
            }

            if (weaponry_scr.Weapon != weaponry.TypeWeapon.none)
            {
                Vector3 dirToTarget = transform.InverseTransformPoint(weaponry_scr.target[id_target].position);

                // The firing box is within 5 units sideways and 10 to 30 units ahead: a target at
                // local (3, 0, 20) fires, and one at (3, 0, 35) does not.
                if (Mathf.Abs(dirToTarget.x) < 5f && dirToTarget.z < 30f && dirToTarget.z > 10f)
                { fireInput = 1; }
                else { fireInput = 0; }
            }
        }
    }

    /// <summary>
    /// Loops through point_target, moving on to the next waypoint within 10 units and wrapping
    /// after the last child.
    /// </summary>
    void tricks_botAI()
    {
        // Distance and local position are measured before any advance, so on the frame a waypoint
        // is reached they still describe that waypoint and the next one is used from the following
        // frame.
        float targetDistance = Vector3.Distance(my_transform.position, point_target[id_target].position);
        RelativeWaypointPosition = transform.InverseTransformPoint(point_target[id_target].position.x, my_transform.position.y, point_target[id_target].position.z);

        if (targetDistance < 10)
        {
            id_target += 1;

            if (id_target >= point_track_trick.transform.childCount)
            {
                id_target = 0;
            }
        }

        brakeInput = 0f;
        if (Mathf.Abs(steerInput) < 1 && reverce == false)
        {
            if (RelativeWaypointPosition.z < 0 && car_control.speed > 50)
            {
                gasInput = 0f;
                brakeInput = 1f;
            }
            else
            {
                // Eases off to 0.3 gas within 10 units of a waypoint and uses 0.8 elsewhere.
                if (targetDistance < 10)
                {
                    gasInput = 0.3f;
                }
                else { gasInput = 0.8f; }
            }

        }
        else
        {
            gasInput = 0;
        }

        if (reverce)
        {
            brakeInput = 1f;
            if (RelativeWaypointPosition.z > 0)
            {
                if (RelativeWaypointPosition.x < 0)
                { steerInput = 0.8f; }
                else
                { steerInput = -0.8f; }
            }
            else
            {
                if (RelativeWaypointPosition.x < 0)
                { steerInput = 0.8f; }
                else
                { steerInput = -0.8f; }
            }

            // Reversing here uses gentler gas than the derby and bomb routines.
            gasInput = -0.8f;
        }
    }

    /// <summary>
    /// When bomb_car is true, the routine chases the first car found closer than entry 0 (or entry
    /// 0) and re-picks every second. Otherwise it targets the first car whose weaponry has bomb set
    /// and re-picks every 5 seconds.
    /// </summary>
    void bomb_transfer_botAI()
    {
        if (timer_select_id_target <= 0)
        {
            // Resetting to 0 makes entry 0 the default when neither loop matches.
            id_target = 0;
            if (bomb_car == true)
            {
                float dist = Vector3.Distance(my_transform.position, weaponry_scr.target[0].position);
                for (int i = 0; i < weaponry_scr.target.Length; i++)
                {
                    if (dist > Vector3.Distance(my_transform.position, weaponry_scr.target[i].position))
                    {
                        id_target = i;
                        break;
                    }
                }

                timer_select_id_target = 1;
            }

            if (bomb_car == false)
            {
                for (int i = 0; i < weaponry_scr.target.Length; i++)
                {
                    bool has_bomb = weaponry_scr.target[i].transform.GetComponent<weaponry>().bomb;
                    if (has_bomb == true)
                    {
                        id_target = i;
                        break;
                    }
                }
                timer_select_id_target = 5;
            }
        }
        else
        {
            timer_select_id_target -= Time.deltaTime;
            RelativeWaypointPosition = my_transform.InverseTransformPoint(weaponry_scr.target[id_target].position.x, transform.position.y, weaponry_scr.target[id_target].position.z);
            float targetDistance = Vector3.Distance(my_transform.position, weaponry_scr.target[id_target].position);

            brakeInput = 0f;
            // With no bomb and mode_game.timer_hit below 15, the car keeps away from the target.
            // Within 50 units it starts a reversal if the target is ahead and speed is above 10,
            // and otherwise drives forward while sensor_AI steers it away; beyond 50 units it
            // coasts.
            if (bomb_car == false && mode_game.timer_hit < 15)
            {
                if (targetDistance < 50)
                {
                    if (reverce == false)
                    {
                        if (RelativeWaypointPosition.z > 0 && car_control.speed > 10)
                        {
                            gasInput = -1;
                            brakeInput = 1f;
                            if (reverce == false)
                            {
                                reverce = true;
                                StartCoroutine(rev());
                            }
                        }
                        else { gasInput = 1; }
                    }
                }
                else { gasInput = 0; }
            }
            else
            {
                // All other cases chase the target exactly as the derby routine does.
                if (Mathf.Abs(steerInput) < 1 && reverce == false)
                {
                    if (RelativeWaypointPosition.z < 0 && car_control.speed > 50)
                    {
                        gasInput = 0f;
                        brakeInput = 1f;
                    }
                    else { gasInput = 1; }
                }
                else { gasInput = 0; }
            }

            if (reverce)
            {
                brakeInput = 1f;
                if (RelativeWaypointPosition.z > 0)
                {
                    if (RelativeWaypointPosition.x < 0)
                    { steerInput = 0.8f; }
                    else
                    { steerInput = -0.8f; }
                }
                else
                {
                    if (RelativeWaypointPosition.x < 0)
                    { steerInput = 0.8f; }
                    else
                    { steerInput = -0.8f; }
                }

                gasInput = -1f;
            }

            if (weaponry_scr.Weapon != weaponry.TypeWeapon.none)
            {
                Vector3 dirToTarget = transform.InverseTransformPoint(weaponry_scr.target[id_target].position);

                if (Mathf.Abs(dirToTarget.x) < 5f && dirToTarget.z < 30f && dirToTarget.z > 10f)
                { fireInput = 1; }
                else { fireInput = 0; }
            }

        }

    }

    /// <summary>
    /// Follows the waypoint loop with speed eased near each point. It separately picks a car to
    /// shoot at every second and turns the car toward its waypoint when it stalls.
    /// </summary>
    void race_bots_AI()
    {
        float targetDistance = Vector3.Distance(my_transform.position, point_target[id_target].position);
        RelativeWaypointPosition = transform.InverseTransformPoint(point_target[id_target].position.x, my_transform.position.y, point_target[id_target].position.z);

        if (targetDistance < 10)
        {
            id_target += 1;

            if (id_target >= point_track_trick.transform.childCount)
            {
                id_target = 0;
            }
        }

        brakeInput = 0f;
        if (Mathf.Abs(steerInput) < 1 && reverce == false)
        {
            if (RelativeWaypointPosition.z < 0 && car_control.speed > 50)
            {
                gasInput = 0f;
                brakeInput = 1f;
            }
            else
            {
                // Beyond 30 units: gas 1. Within 30: gas 0.4. Within 10 at speed above 50: gas 0
                // and brake 0.5. For example, 8 units at speed 60 gives brake 0.5.
                if (targetDistance < 30)
                {
                    gasInput = 0.4f;
                    if (targetDistance < 10 && car_control.speed > 50)
                    {
                        gasInput = 0f;
                        brakeInput = 0.5f;
                    }
                    else { brakeInput = 0; }
                }
                else { gasInput = 1; }
            }
        }
        else
        {
            gasInput = 0;
        }

        // Steers at full lock while reversing, with the sign flipped when the waypoint lies
        // behind: ahead on the left gives 1, behind on the left gives -1.
        if (reverce)
        {
            brakeInput = 1f;
            if (RelativeWaypointPosition.z > 0)
            {
                if (RelativeWaypointPosition.x < 0)
                { steerInput = 1f; }
                else
                { steerInput = -1f; }
            }
            else
            {
                if (RelativeWaypointPosition.x < 0)
                { steerInput = -1f; }
                else
                { steerInput = 1f; }
            }

            gasInput = -1f;
        }

        // After 3 unbroken seconds below speed 20, the car is turned to face its current waypoint
        // and its roll is cleared; its position is not changed.
        if (timer_resp > 0 && car_control.speed < 20)
        {
            timer_resp -= Time.deltaTime;
            if (timer_resp <= 0)
            {
                my_transform.LookAt(point_target[id_target]);
                my_transform.eulerAngles = new Vector3(my_transform.eulerAngles.x, my_transform.eulerAngles.y, 0);
                timer_resp = 3;
            }
        }
        else { timer_resp = 3; }

        // The shooting target is re-picked every second: a random living car, otherwise the first
        // living car ahead, otherwise the previous choice.
        if (timer_select_id_target <= 0)
        {
            float dist = Vector3.Distance(my_transform.position, weaponry_scr.target[0].position);
            int _r = Random.Range(0, weaponry_scr.target.Length);

            if (weaponry_scr.target[_r].root.GetComponent<weaponry>().Car_HP > 0)
            {
                id_target_race = _r;
            }
            else
            {
                for (int i = 0; i < weaponry_scr.target.Length; i++)
                {
                    if (transform.InverseTransformPoint(weaponry_scr.target[i].position).z > 0 && weaponry_scr.target[i].root.GetComponent<weaponry>().Car_HP > 0)
                    {
                        id_target_race = i;
                        break;
                    }

                }
            }

            timer_select_id_target = 1;
        }
        else
        {
            timer_select_id_target -= Time.deltaTime;
            if (weaponry_scr.Weapon != weaponry.TypeWeapon.none)
            {
                Vector3 dirToTarget = transform.InverseTransformPoint(weaponry_scr.target[id_target_race].position);

                if (Mathf.Abs(dirToTarget.x) < 5f && dirToTarget.z < 30f && dirToTarget.z > 10f)
                { fireInput = 1; }
                else { fireInput = 0; }
            }
        }
    }


    /// <summary>
    /// Ends a reversal after one second. Every caller checks that reverce is false before starting
    /// it, so only one runs at a time.
    /// </summary>
    IEnumerator rev()
    {
        yield return new WaitForSeconds(1);
        reverce = false;
    }


    /// <summary>
    /// Casts three rays from heightRay above the pivot and records what each hits. It then steers
    /// toward the goal when all are clear or away from non-car side obstacles, and starts a
    /// reversal when the front and a side stay blocked or the car is nearly stopped against them.
    /// </summary>
    void sensor_AI()
    {
        RaycastHit hit;

        Vector3 sensorDirection = my_transform.TransformDirection(Vector3.forward);

        Vector3 pos = new Vector3(my_transform.position.x, my_transform.position.y + heightRay, my_transform.position.z);

        if (Physics.Raycast(pos, sensorDirection, out hit, sensorLength))
        {
            if (hit.collider.tag == "car")
            {
                sensor_center = 2;
            }
            else
            {
                sensor_center = 1;
            }
        }
        else
        {
            sensor_center = 0;
        }

        // Rotating forward by a negative angle about up points the ray to the car's left; the
        // positive angle below points it right.
        if (Physics.Raycast(pos, Quaternion.AngleAxis(-sensorRayAngle, transform.up) * sensorDirection, out hit, sensorLength * 0.6f))
        {
            if (hit.collider.tag == "car")
            {
                sensor_left = 2;
            }
            else
            {
                sensor_left = 1;
            }
        }
        else
        {
            sensor_left = 0;
        }

        if (Physics.Raycast(pos, Quaternion.AngleAxis(sensorRayAngle, transform.up) * sensorDirection, out hit, sensorLength * 0.6f))
        {
            if (hit.collider.tag == "car")
            {
                sensor_right = 2;
            }
            else
            {
                sensor_right = 1;
            }
        }
        else
        {
            sensor_right = 0;
        }

        if (reverce == false)
        {
            if (sensor_center == 0 && sensor_left == 0 && sensor_right == 0)
            {
                if (mode_game_id >= 5 && mode_game_id <= 7)
                {
                    // For a goal at local (5, 0, 5) this gives 0.707, steering toward the right.
                    steerInput = RelativeWaypointPosition.x / RelativeWaypointPosition.magnitude;
                    // Negated in modes 5–7 while the car has no bomb and mode_game.timer_hit is
                    // below 15, so the car steers away from the target it keeps clear of.
                    if (bomb_car == false && mode_game.timer_hit < 15) { steerInput *= -1; }
                }
                else
                { steerInput = RelativeWaypointPosition.x / RelativeWaypointPosition.magnitude; }
            }
            else
            {
                // A non-car obstacle on the left steers right and one on the right steers left;
                // the right check comes second, so it wins when both sides are blocked. Hits on
                // cars alone leave the previous steering in place.
                if (sensor_left == 1) { steerInput = 0.8f; }
                if (sensor_right == 1) { steerInput = -0.8f; }
            }
        }

        // The front and a side blocked by non-car objects count timer_rev down, so with its reset
        // value of 2 the car reverses after two blocked seconds.
        if ((sensor_center == 1 && sensor_left == 1) || (sensor_right == 1 && sensor_center == 1))
        {
            if (reverce == false)
            {
                timer_rev -= Time.deltaTime;
                if (timer_rev <= 0 && reverce == false)
                {
                    reverce = true;
                    StartCoroutine(rev());
                }
            }
        }
        else if ((sensor_center == 2 && sensor_left == 2) || (sensor_right == 2 && sensor_center == 2))
        {
            timer_rev -= Time.deltaTime;
            if (timer_rev <= 0 && reverce == false)
            {
                reverce = true;
                StartCoroutine(rev());
            }
        }
        else
        {
            // Any other sensor pattern resets the countdown; in modes 5–7 the reset value is 0, so
            // the next blocked frame reverses at once.
            if (mode_game_id >= 5 && mode_game_id <= 7)
            {
                timer_rev = 0;
            }
            else { timer_rev = 2; }
        }

        // Below speed 3, with the front and either side hitting anything, reversal starts at once
        // without waiting for timer_rev.
        if (car_control.speed < 3 && ((sensor_center > 0 && sensor_left > 0) || (sensor_center > 0 && sensor_right > 0)) && reverce == false)
        {
            reverce = true;
            StartCoroutine(rev());
        }
    }
}
