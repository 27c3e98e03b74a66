/*
 * Turns a UI element into one car control and publishes its value in button_Input for other code
 * to read. The control kind picks the behaviour: Gas, Break and Fire jump to 1 while the pointer
 * is over them, Left and Right ramp toward 1, and the steering wheel follows a touch and rotates
 * the element. Pointer enter and exit events set the state flags, and Update turns that state into
 * button_Input each frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Virtual joystick.  Make sure there is an "EventSystem" game object in the scene as well.
/// </summary>
public class VirtualJoystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler,IPointerExitHandler
{
    /// <summary>
    /// Declaration order matters because the code compares kinds with &lt; and &gt;: Gas, Break and
    /// Fire sit before SteeringWheel, and Left and Right after it.
    /// </summary>
    public enum TypeCarControl { Gas, Break,Fire,SteeringWheel,Left,Right}
    public TypeCarControl CarControl;
    /// <summary>
    /// Side lock for the wheel: 0 after the upper half, 1 after the lower left, 2 after the lower
    /// right.
    /// </summary>
    float return_pos;
    float angle;
    public float button_Input;

  
         Vector3 pos_point;
    bool click;
    bool left_right;
    bool up_down;
    bool rot_wheel;
    Transform my_transform;

   void Start()
    {
        my_transform = transform;
        rot_wheel = false;
        return_pos = 0;
    }

   /// <summary>
   /// Resets the output and flags whenever the control is re-enabled, so a value held when it was
   /// disabled does not carry over.
   /// </summary>
   void OnEnable()
   {
       button_Input = 0;
       click = false;
       left_right = false;
       up_down = false;
       rot_wheel = false;
   }

    void Update()
    {
        if (CarControl == TypeCarControl.SteeringWheel) //рулевое колесо
        {
            if (rot_wheel)
            {
                if (Input.touchCount > 0)
                {
                    for (int i = 0; i < Input.touchCount; i++)
                    {
                        // Only touches in the left 40% of the screen steer. When several qualify
                        // the last one wins, and when none do pos_point keeps its previous value.
                        if (Input.GetTouch(i).position.x < (Screen.width * 0.4f))
                        {
                            pos_point = Input.GetTouch(i).position;
                        }
                    }
                }

                up_down = pos_point.y > my_transform.position.y ? true : false;
                left_right = pos_point.x > my_transform.position.x ? false : true;
                // Example: a touch straight above gives an unsigned angle of 90, and because it is
                // above, -90+90 = 0. A touch level on the left gives 0+90 = 90, and one level on
                // the right gives 180+90 = 270.
                angle = Vector2.Angle(Vector2.right, my_transform.position - pos_point);
                angle = (up_down ? -angle : angle) + 90;

                if (up_down == true)
                {
                    angle = Mathf.Clamp(angle, -88, 88);
                    my_transform.eulerAngles = new Vector3(0, 0, angle);
                    return_pos = 0;
                    // For a pure Z rotation the quaternion z equals sin(angle/2), so 45 degrees
                    // gives about 0.38*1.1 = 0.42 and the 88 limit about 0.76.
                    button_Input = my_transform.rotation.z * 1.1f;
                }
                else if (left_right == true)
                {
                    // After the wheel turns into the lower left, touches on the lower right are
                    // ignored until the touch passes through the upper half. This stops the wheel
                    // jumping across the bottom between 145 and 220, and the right side works the
                    // same way.
                    if (return_pos != 2)
                    {
                        angle = Mathf.Clamp(angle, 90, 145);
                        my_transform.eulerAngles = new Vector3(0, 0, angle);
                        return_pos = 1;
                        button_Input = my_transform.rotation.z * 1.1f;
                    }
                } 
                else
                {
                    if (return_pos != 1)
                    {
                        angle = Mathf.Clamp(angle, 220, 270);
                        my_transform.eulerAngles = new Vector3(0, 0, angle);
                        return_pos = 2;
                        // Negated because the quaternion z for 220 to 270 degrees is positive even
                        // though the turn is to the right.
                        button_Input = my_transform.rotation.z * -1.1f;
                    }
                } 

            }
            else
            {
                my_transform.eulerAngles = new Vector3(0, 0, 0);
                button_Input = Mathf.MoveTowards(button_Input, 0, Time.deltaTime * 3f);
            }
        }

        
        if (CarControl > TypeCarControl.SteeringWheel) //стрелки
        {
            if (click)
            {
                // Left and Right both ramp to +1 in about a third of a second, so the direction
                // comes from which control is read, not from the sign; on release the value decays
                // at 5 per second.
                if ( CarControl == TypeCarControl.Left)
                    button_Input = Mathf.MoveTowards(button_Input, 1, Time.deltaTime * 3f);
                if (CarControl == TypeCarControl.Right )
                    button_Input = Mathf.MoveTowards(button_Input, 1, Time.deltaTime * 3f);
            }
            else
                button_Input = Mathf.MoveTowards(button_Input, 0, Time.deltaTime * 5f);
        }


    }


    public virtual void OnPointerUp(PointerEventData ped) { }
    public virtual void OnPointerDown(PointerEventData ped) { }



    public void OnPointerExit(PointerEventData eventData)
    {
        if (CarControl == TypeCarControl.SteeringWheel)
            rot_wheel = false;
        if (CarControl <= TypeCarControl.SteeringWheel)
            button_Input = 0;
        else
            click = false;
    }

    /// <summary>
    /// Gas, Break and Fire go straight to 1, while the arrows use the ramp in Update.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (CarControl == TypeCarControl.SteeringWheel)
            rot_wheel = true;
        else if (CarControl < TypeCarControl.SteeringWheel)
            button_Input = 1;
        else
            click = true;
    }
}
