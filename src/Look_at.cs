/*
 * Keeps a world-space canvas with a fill image and a border image above a car, turned toward the
 * main camera, and hides detail by distance. Start caches the camera, the car's weaponry component
 * and its four wheel meshes, and derives a draw distance from the graphics quality setting. Each
 * frame Update measures the camera distance and switches the mounted weapon and wheels on or off
 * past that distance. It also fades both images, then moves and turns the canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class Look_at : MonoBehaviour {
    
    GameObject Look_Target;
    public GameObject Pos_target;
    GameObject weapon_car;
    GameObject[] wheel;

    public float Height_offset;
    float dist_rend;
    public bool isMirror;

    public Image Image_fill_HP;
    public Image Image_border;
    public float transparency_image;

    public float dist_cam;

    Canvas canvas;
    Color start_color;

    weaponry weaponry_scr;
    
    void Start () {
        Look_Target = Camera.main.gameObject;
        canvas = GetComponent<Canvas>();
        weaponry_scr = transform.root.GetComponent<weaponry>();

        // The draw distance grows with the saved quality level: level 0 gives 35 units and level 2
        // gives 105.
        dist_rend = 35 * (PlayerPrefs.GetInt("quality_graphics") + 1);

        wheel = new GameObject[4];
        for (int i = 0; i < wheel.Length; i++)
        {
            wheel[i] = weaponry_scr.wheel_mesh[i].gameObject;
        }
        // Unless show_weapon is saved as 1, weapon_car gets the gun matching the weapon type.
        // Otherwise it stays null, and Update never hides the weapon or the wheels.
        if (PlayerPrefs.GetInt("show_weapon") != 1)
        {
            if (weaponry_scr.Weapon == weaponry.TypeWeapon.rocket) weapon_car = weaponry_scr.gun_rocket;
            if (weaponry_scr.Weapon == weaponry.TypeWeapon.bullet) weapon_car = weaponry_scr.gun_bullet;
        }
        
    }
	

	void Update () {
        dist_cam = Vector3.Distance(Look_Target.transform.position, Pos_target.transform.position);

        #region of night update weapon to carController
        if (weapon_car != null)
        {
            if (dist_cam > dist_rend) 
            {
                // The toggle happens only when the state differs, so SetActive runs once per
                // crossing of dist_rend, not every frame. The wheels follow the weapon's state.
                if (weapon_car.activeInHierarchy)
                {
                    weapon_car.SetActive(false);
                    for (int i = 0; i < wheel.Length; i++)
                    {
                        wheel[i].SetActive(false);
                    }
                }
            } 
            else
            {
                if (!weapon_car.activeInHierarchy)
                {
                    weapon_car.SetActive(true);
                    for (int i = 0; i < wheel.Length; i++)
                    {
                        wheel[i].SetActive(true);
                    }
                }
            }
        }
        #endregion

        if (canvas != null)
        {
            #region fade in/on canvas
            // Fades out at 2 per second when the camera is beyond dist_rend or within 7 units, and
            // fades in at 1 per second otherwise. From full opacity, fading out takes 0.5 s and
            // coming back takes 1 s.
            if (dist_cam > dist_rend | dist_cam < 7f)
            {
                transparency_image = Mathf.MoveTowards(transparency_image, 0f, Time.deltaTime * 2);
                Image_fill_HP.color = new Color(Image_fill_HP.color.r, Image_fill_HP.color.g, Image_fill_HP.color.b, transparency_image);
                Image_border.color = new Color(Image_border.color.r, Image_border.color.g, Image_border.color.b, transparency_image);
            }
            else if (transparency_image < 1f)
            {
                transparency_image = Mathf.MoveTowards(transparency_image, 1f, Time.deltaTime);
                Image_fill_HP.color = new Color(Image_fill_HP.color.r, Image_fill_HP.color.g, Image_fill_HP.color.b, transparency_image);
                Image_border.color = new Color(Image_border.color.r, Image_border.color.g, Image_border.color.b, transparency_image);
            }
            #endregion

            if (Pos_target)
                this.transform.position = new Vector3(Pos_target.transform.position.x, Pos_target.transform.position.y + Height_offset, Pos_target.transform.position.z);

            #region rotating to target
            // Only the yaw of the look direction is kept, so the canvas stays upright; isMirror
            // turns it by 180 degrees by reversing the direction.
            if (isMirror)
            {
                this.transform.rotation = Quaternion.Euler(0, Quaternion.LookRotation(this.transform.position - Look_Target.transform.position).eulerAngles.y, 0);
            }
            else
            {
                this.transform.rotation = Quaternion.Euler(0, Quaternion.LookRotation(Look_Target.transform.position - this.transform.position).eulerAngles.y, 0);
            }
            #endregion
        }
    }
}
