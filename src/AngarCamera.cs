/*
 * Spins a platform object around the vertical axis for a showroom view, driven by horizontal touch
 * drags plus a steady automatic turn. Each frame it reads two flags from the menu component on the
 * same object. While either flag is set, drag input is ignored and the platform eases to a fixed
 * heading. The accumulated angle x is the only rotation state and is applied negated as a Y Euler
 * angle.
 */
using UnityEngine;

public class AngarCamera : MonoBehaviour
{

	
	public GameObject platform;
	public float distance = 5.0f;
	public float xSpeed = 10.0f;

	private float x = 0.0f;
	private bool color_car = false;
	private bool up_car = false;
	private Vector2 touchDeltaPosition;
	protected bool IsInRotationMode = false;
    private menu menu_scr;

	
	void Start ()
	{
	    // A menu component must be on the same GameObject, because Update reads its flags every
	    // frame.
	    menu_scr = GetComponent<menu>();
		var angles = transform.eulerAngles;
		x = angles.y;
	    up_car = false;
	    color_car = false;



	}
	
	void Update ()
	{
	    up_car = menu_scr.car_upgrades;
        color_car = menu_scr.car_color;
	    if (!up_car && !color_car)
	    {
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Get movement of the finger since last frame
                touchDeltaPosition = Input.GetTouch(0).deltaPosition;
            }
            else
	        {
                // With no finger moving, the last drag keeps spinning the platform and decays
                // toward zero by 5 units per second, so a flick coasts to a stop.
                if (touchDeltaPosition.x > 0)
                {
                    touchDeltaPosition.x = Mathf.MoveTowards(touchDeltaPosition.x, 0, Time.deltaTime * 5f);
                }
                if (touchDeltaPosition.x < 0)
                {
                    touchDeltaPosition.x = Mathf.MoveTowards(touchDeltaPosition.x, 0, Time.deltaTime * 5);
                }
            }

            if (touchDeltaPosition.x > 6)
                touchDeltaPosition.x = 6;

            if (touchDeltaPosition.x < -6)
                touchDeltaPosition.x = -6;



            if (platform != null)
            {
                // Example: a drag of 6 with xSpeed 10 adds 1.2 per frame, while the deltaTime term
                // subtracts 10 per second, so with no drag the platform still turns steadily.
                x += ((touchDeltaPosition.x * xSpeed) * 0.02f) - (Time.deltaTime * 10f);
                // -360 and 0 give the same heading, so resetting here causes no visible jump.
                x = x < -360 ? 0 : x;
            }


            Quaternion rotation = Quaternion.Euler(0, -x, 0);

            platform.transform.rotation = rotation;
	    }
	    else
	    {
	        if (x != 230)
	        {

	            // Lerp by deltaTime*3 closes a fixed fraction of the gap each frame, so the turn
	            // slows as it nears 230.
	            x = Mathf.Lerp(x, 230, Time.deltaTime * 3f);
                Quaternion rotation = Quaternion.Euler(0, -x, 0);
                platform.transform.rotation = rotation;
	        }
	    }
	}
	
	/// <summary>
	/// Wraps by at most one turn before clamping; for example, -400 becomes -40 and is then limited
	/// to min..max.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp(angle, min, max);
	}
}
