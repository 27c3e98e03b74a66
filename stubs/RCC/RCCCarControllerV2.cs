// Replacement of the outside car-controller package (not the original): own code written from its
// callers. Each fixed step it drives the car's Rigidbody from the AI_car inputs (AIController) or
// from the UI_elements on the main camera.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public bool canControl = true;
    public bool AIController;
    public int ID_Car;
    public float speed;
    public bool ground;
    public float landing_car;
    public AudioSource skidSound;
    public Transform FrontLeftWheelTransform;
    public Transform FrontLeftWheelCollider;
    public float maxspeed = 180f;
    public float acceleration = 3000f;
    public float steerAngle = 60f;

    Rigidbody rig;
    float lastFallSpeed;

    void Start()
    {
        rig = GetComponent<Rigidbody>();
        if (!AIController && PlayerPrefs.GetInt("car_max_speed") > 0)
        {
            maxspeed = PlayerPrefs.GetInt("car_max_speed");
            acceleration = PlayerPrefs.GetInt("car_acceleration");
        }
    }

    void FixedUpdate()
    {
        float dt = Time.fixedDeltaTime;
        bool airborne = transform.position.y > 0.05f;
        if (ground && !airborne) landing_car = lastFallSpeed / 5f;
        ground = airborne;
        lastFallSpeed = -rig.velocity.y;
        Vector3 forward = transform.forward;
        float v = Vector3.Dot(rig.velocity, forward);
        speed = Mathf.Abs(v) * 3.6f;
        if (airborne) return;

        float gas = 0, brake = 0, steer = 0;
        if (canControl)
        {
            if (AIController)
            {
                var ai = GetComponent<AI_car>();
                if (ai) { gas = ai.gasInput; brake = ai.brakeInput; steer = ai.steerInput; }
            }
            else if (Camera.main)
            {
                var ui = Camera.main.GetComponent<UI_elements>();
                if (ui) { gas = ui.gasInput; brake = ui.brakeInput; steer = ui.steerInput; }
            }
        }
        if (float.IsNaN(steer)) steer = 0;
        // acceleration is the shop's figure (3000 to 7800): a thousandth of it in m/s² per unit of gas.
        float accel = acceleration / 1000f;
        if (gas > 0 && v * 3.6f < maxspeed) v += gas * accel * dt;
        else if (gas < 0 && v * 3.6f > -maxspeed / 4f) v += gas * accel * dt;
        else if (gas == 0) v = Mathf.MoveTowards(v, 0, 4f * dt);
        if (brake > 0 && v > 0) v = Mathf.Max(0, v - brake * accel * 2f * dt);
        // The tyres scrub speed in a turn, the more the harder it is.
        v -= v * Mathf.Abs(steer) * 0.5f * dt;
        float grip = Mathf.Clamp01(Mathf.Abs(v) / 5f) * (v < 0 ? -1 : 1);
        transform.rotation = transform.rotation * Quaternion.Euler(0, steer * steerAngle * grip * dt, 0);
        rig.velocity = transform.forward * v + Vector3.up * rig.velocity.y;
        speed = Mathf.Abs(v) * 3.6f;
    }
}
