/*
 * Runs one car's combat life: hit points, weapon fire, target picking, collision and projectile
 * damage, destruction, respawn, bomb handoff and checkpoint scoring. Start reads PlayerPrefs and
 * caches the shared UI and mode scripts from the main camera. One second later, target_ident
 * builds the list of other cars. OnCollisionEnter and ApplyDamage only record pending damage in
 * hit_col, hit_damage and damage_temp, and Update consumes it once per frame before handling fire
 * and aim. Other cars' instances read and write Car_HP, bomb, bomb_obj, timer_getting_bomb and
 * id_car_clash on this one. When Car_HP reaches zero, Update starts the wheel, slow-motion and
 * respawn coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class weaponry : MonoBehaviour
{
	/// <summary>
	/// Chosen in Start from the PlayerPrefs value weapon_select_ plus the car id: 0 gives none, 1
	/// gives rocket and 2 gives bullet.
	/// </summary>
	public enum TypeWeapon
	{
		none,
		rocket,
		bullet
	}

	/// <summary>
	/// Its Inspector value becomes start_car_HP in Start. Update clamps it to 0..start_car_HP every
	/// frame, and reaching 0 starts the destruction path.
	/// </summary>
	public float Car_HP;

	public TypeWeapon Weapon;

	/// <summary>
	/// Start only ever sets this to true, for mode ids 0, 2, 3, 4 and 8, so an Inspector value of
	/// true also holds in other modes. When true, destruction starts resp.
	/// </summary>
	public bool respawn;

	private GameObject pref_rocket;

	public GameObject gun_bullet;

	public GameObject gun_rocket;

	public GameObject RIFLE_fire;

	public GameObject Explosion;

	public GameObject Smoke;

	public GameObject point_bomb;

	[HideInInspector]
	public GameObject bomb_obj;

	private GameObject Sparkles;

	private GameObject Sparkles_glass;

	public Transform point_spawn_rocket;

	public Transform point_spawn_bullet;

	[HideInInspector]
	public Transform[] target;

	/// <summary>
	/// Index-aligned with wheel_mesh, so the same index hides or shows a wheel's mesh and its
	/// collider together.
	/// </summary>
	private Transform[] wheel_collider;

	[HideInInspector]
	public Transform[] wheel_mesh;

	private Transform image_aim;

	/// <summary>
	/// Non-null means a car collision is waiting for Update, which processes it once and clears it.
	/// </summary>
	private Transform hit_col;

	/// <summary>
	/// The target currently being aimed at, chosen by auto_aim from target. It is null while no car
	/// sits in the forward window.
	/// </summary>
	private Transform select_target;

	private Transform ChekPoint;

	private RectTransform size_image_aim;

	private float dmg_Strength;

	/// <summary>
	/// The last Car_HP the bar was drawn for. It starts at 0, so the first frame with positive HP
	/// draws the bar.
	/// </summary>
	private float car_HP_temp;

	private float hit_damage;

	/// <summary>
	/// Cooldown that counts down from 0.7 s after each counted collision. Until it reaches 0, new
	/// contacts create no sparkles and no hit damage.
	/// </summary>
	private float time_after_hit;

	private float timer_respawn;

	private float start_car_HP;

	private float fireInput;

	private float camera_distance_start;

	private float camera_height_start;

	/// <summary>
	/// Starts at 2, so the first rocket waits 2 s. Fire resets it to 2.
	/// </summary>
	private float timer_reload_rocket = 2f;

	/// <summary>
	/// Fire resets this to 0.15, so only the first bullet waits 0.2 s.
	/// </summary>
	private float timer_reload_bullet = 0.2f;

	/// <summary>
	/// Weapon damage stored by ApplyDamage. The next Update scales it, applies it and sets it back
	/// to zero.
	/// </summary>
	private float damage_temp;

	/// <summary>
	/// A percentage from PlayerPrefs "car_armor", removed from weapon damage on the player car
	/// only.
	/// </summary>
	private float car_player_armor;

	[HideInInspector]
	public float timer_getting_bomb;

	[HideInInspector]
	public float Strength_front;

	[HideInInspector]
	public float Strength_back;

	private int id_car_select;

	private int number_rocket;

	private int number_bullet;

	private int quality_graphics;

	private int mode_game_id;

	private int show_weapon;

	private int game_complexity;

	/// <summary>
	/// The ID of the car the bomb was last taken from. add_handed_bomb receives it on handoff and
	/// on destruction.
	/// </summary>
	private int id_car_bomb;

	/// <summary>
	/// Index of the next checkpoint child to reach. It wraps to 0 after the last child.
	/// </summary>
	private int id_chek_point;

	public int id_material_car_body;

	[HideInInspector]
	public int id_car_clash;

	[HideInInspector]
	public int id_car;

	private bool auto_fire;

	/// <summary>
	/// True when a "Building" layer collider lies between this car and select_target, which blocks
	/// auto-fire. Only the player car computes it, so it stays false on AI cars.
	/// </summary>
	private bool Line_sight;

	/// <summary>
	/// Makes the no-target reset in auto_aim run once, until a target has been held again.
	/// </summary>
	private bool reset_position;

	[HideInInspector]
	public bool up_info_about_bomb;

	[HideInInspector]
	public bool AI_car;

	[HideInInspector]
	public bool bomb;

	private Vector3 pos_hit;

	public Image Image_fill_HP;

	[HideInInspector]
	public Material car_body_temp;

	[HideInInspector]
	public Material car_body_dest;

	private Material[] my_material;

	public MeshRenderer car_body_renderer;

	private Color color_start;

	private Color color_end;

	private Image icon_rocket_fill;

	private Image icon_bullet_fill;

	private Text Text_loss_HP;

	private Text text_number_rocket;

	private Text text_number_bullet;

	private Text text_resp;

	private Text Text_hint_bomb_transfer;

	private Transform my_transform;

	private AudioSource my_audio;

	private AudioClip clip_bullet;

	private Rigidbody my_rig;

	private Vector3 spawn_pos;

	private Quaternion spawn_rot;

	[HideInInspector]
	public UI_elements UI_elements_scr;

	private RCCCarControllerV2 car_controller;

	private VehicleDamage VehicleDamage_scr;

	public AI_car AI_car_scr;

	private RCCCarCamera CarCamera;

	private mode_game mode_game_scr;

	private void Start()
	{
		// The damage and controller scripts must be on this GameObject. The UI and mode scripts
		// come from Camera.main and are shared by every car.
		VehicleDamage_scr = GetComponent<VehicleDamage>();
		car_controller = GetComponent<RCCCarControllerV2>();
		UI_elements_scr = Camera.main.GetComponent<UI_elements>();
		mode_game_scr = Camera.main.GetComponent<mode_game>();
		id_car_select = PlayerPrefs.GetInt("id_car_select");
		quality_graphics = PlayerPrefs.GetInt("quality_graphics");
		mode_game_id = PlayerPrefs.GetInt("mode_game");
		show_weapon = PlayerPrefs.GetInt("show_weapon");
		game_complexity = PlayerPrefs.GetInt("game_complexity");
		car_player_armor = PlayerPrefs.GetInt("car_armor");
		// Covers mode ids 0, 2, 3, 4 and 8.
		if (mode_game_id == 0 || mode_game_id == 2 || (mode_game_id > 2 && mode_game_id < 5) || mode_game_id == 8)
		{
			respawn = true;
		}
		car_controller.enabled = true;
		my_rig = GetComponent<Rigidbody>();
		my_audio = GetComponent<AudioSource>();
		my_transform = transform;
		// resp teleports the car back to this pose.
		spawn_pos = my_transform.position;
		spawn_rot = my_transform.rotation;
		clip_bullet = UI_elements_scr.clip_bullet;
		AI_car = car_controller.AIController;
		// ChekPoint is only set above mode id 7, and the checkpoint code in Update also tests it
		// for null.
		if (mode_game_id > 7)
		{
			ChekPoint = UI_elements_scr.ChekPoint.transform;
		}
		id_car = car_controller.ID_Car;
		pref_rocket = UI_elements_scr.pref_rocket;
		text_number_bullet = UI_elements_scr.text_number_bullet;
		icon_rocket_fill = UI_elements_scr.icon_rocket_fill;
		icon_bullet_fill = UI_elements_scr.icon_bullet_fill;
		text_number_rocket = UI_elements_scr.text_number_rocket;
		Text_loss_HP = UI_elements_scr.Text_loss_HP;
		// The upgrade level times 10 gives the rockets and times 50 the bullets; level 3 gives 30
		// rockets or 150 bullets. The keys use id_car_select, the player's chosen car, even for AI
		// cars. resp recomputes them the same way.
		number_rocket = PlayerPrefs.GetInt("car_up_" + id_car_select + "_4") * 10;
		number_bullet = PlayerPrefs.GetInt("car_up_" + id_car_select + "_5") * 50;
		Strength_front = 100f;
		Strength_back = 100f;
		text_number_rocket.text = "" + number_rocket;
		text_number_bullet.text = "" + number_bullet;
		// Captured before anything can lower Car_HP. It is the clamp limit and the denominator of
		// the HP bar.
		start_car_HP = Car_HP;
		id_car_clash = 99;
		// The two spark effects are created once and then moved and reactivated by
		// OnCollisionEnter for each hit.
		Sparkles = Instantiate(Resources.Load("Prefabs/Sparkles", typeof(GameObject)), point_spawn_bullet.position, point_spawn_bullet.rotation) as GameObject;
		Sparkles.SetActive(false);
		Sparkles_glass = Instantiate(Resources.Load("Prefabs/Sparkles_glass", typeof(GameObject)), point_spawn_bullet.position, point_spawn_bullet.rotation) as GameObject;
		Sparkles_glass.SetActive(false);
		my_material = car_body_renderer.materials;
		RIFLE_fire.SetActive(false);
		// An AI car gets its own new Material instance in the body slot. car_body_temp is the
		// material resp puts back after the destroyed material.
		if (!AI_car)
		{
			car_body_temp = my_material[id_material_car_body];
		}
		else
		{
			car_body_temp = new Material(Resources.Load("Materials/body_car_material_AI", typeof(Material)) as Material);
			my_material[id_material_car_body] = car_body_temp;
			car_body_renderer.materials = my_material;
			Destroy(RIFLE_fire);
		}
		car_body_dest = UI_elements_scr.car_body_dest;
		color_start = Color.green;
		color_end = Color.red;
		Smoke.SetActive(false);
		if (!AI_car)
		{
			// The player car drops its AI_car component and hides its own bar above the car. From
			// here on it draws HP on the shared screen bar, which fades white to red.
			Destroy(GetComponent<AI_car>());
			Image_fill_HP.transform.parent.gameObject.SetActive(false);
			Image_fill_HP = UI_elements_scr.Image_HP_car;
			color_start = Color.white;
			image_aim = UI_elements_scr.image_aim.transform;
			image_aim.gameObject.SetActive(false);
			size_image_aim = image_aim.GetComponent<RectTransform>();
			CarCamera = Camera.main.GetComponent<RCCCarCamera>();
			text_resp = UI_elements_scr.Text_RESP;
			// Saved so resp can restore the camera after destruction pulls it out to 10 by 10.
			camera_distance_start = CarCamera.distance;
			camera_height_start = CarCamera.height;
			if (mode_game_id > 4 && mode_game_id < 8)
			{
				Text_hint_bomb_transfer = UI_elements_scr.Text_hint_bomb_transfer;
			}
		}
		else
		{
			if (mode_game_id > 2)
			{
				Image_fill_HP.transform.parent.gameObject.SetActive(false);
			}
			AI_car_scr = GetComponent<AI_car>();
		}
		// A value of 1 removes the gun models. RIFLE_fire toggling in Update checks for
		// show_weapon 0.
		if (show_weapon == 1)
		{
			Destroy(gun_rocket);
			Destroy(gun_bullet);
		}
		// Values other than 0, 1 and 2 leave Weapon at its Inspector value.
		int weapon_select = PlayerPrefs.GetInt("weapon_select_" + id_car_select);
		if (weapon_select == 0)
		{
			Weapon = TypeWeapon.none;
			UI_elements_scr.Text_no_weapon.gameObject.SetActive(true);
		}
		if (weapon_select == 1)
		{
			Weapon = TypeWeapon.rocket;
		}
		if (weapon_select == 2)
		{
			Weapon = TypeWeapon.bullet;
		}
		// Mode ids 3 and 4 remove weapons whatever was selected. Update also skips firing in those
		// modes.
		if (Weapon == TypeWeapon.none || mode_game_id == 3 || mode_game_id == 4)
		{
			icon_rocket_fill.transform.parent.gameObject.SetActive(false);
			icon_bullet_fill.gameObject.SetActive(false);
			text_number_rocket.gameObject.SetActive(false);
			text_number_bullet.gameObject.SetActive(false);
			Destroy(gun_rocket);
			Destroy(gun_bullet);
		}
		if (Weapon == TypeWeapon.rocket)
		{
			icon_bullet_fill.gameObject.SetActive(false);
			gun_rocket.SetActive(true);
			text_number_bullet.gameObject.SetActive(false);
			Destroy(gun_bullet);
		}
		if (Weapon == TypeWeapon.bullet)
		{
			icon_rocket_fill.transform.parent.gameObject.SetActive(false);
			gun_bullet.SetActive(true);
			text_number_rocket.gameObject.SetActive(false);
			Destroy(gun_rocket);
			my_audio.clip = clip_bullet;
		}
		// Assumes the mesh and collider parents hold the four wheels as their first children, in
		// the same order.
		wheel_mesh = new Transform[4];
		wheel_collider = new Transform[4];
		for (int i = 0; i < wheel_mesh.Length; i++)
		{
			wheel_mesh[i] = car_controller.FrontLeftWheelTransform.parent.GetChild(i).transform;
			wheel_collider[i] = car_controller.FrontLeftWheelCollider.transform.parent.GetChild(i).transform;
		}
		// target_ident reads UI_elements.car_target one second from now, not during Start.
		StartCoroutine(target_ident());
	}

	private IEnumerator target_ident()
	{
		yield return new WaitForSeconds(1f);
		// && binds tighter than ||, so this runs for an unarmed player car or in mode ids 3 and 4
		// for any car.
		if (Weapon == TypeWeapon.none && !AI_car || mode_game_id == 3 || mode_game_id == 4)
		{
			UI_elements_scr.auto_fire_toggle.isOn = true;
			UI_elements_scr.auto_fire_toggle.gameObject.SetActive(false);
			UI_elements_scr.VirtualJoystick_Fire.gameObject.SetActive(false);
			icon_bullet_fill.gameObject.SetActive(false);
			icon_rocket_fill.transform.parent.gameObject.SetActive(false);
		}
		GameObject[] target_temp = UI_elements_scr.car_target;
		// Sized one less than car_target because this car is expected once in that list. Other
		// cars fill the slots in order, matched by the ID_Car of each entry's root controller.
		target = new Transform[target_temp.Length - 1];
		if (target_temp.Length - 1 > 0)
		{
			int slot = 0;
			for (int i = 0; i < target_temp.Length; i++)
			{
				if (car_controller.ID_Car != target_temp[i].transform.root.GetComponent<RCCCarControllerV2>().ID_Car)
				{
					target[slot] = target_temp[i].transform;
					slot++;
				}
			}
		}
	}

	private void Update()
	{
		// The player reads fire input and auto-fire from the shared UI, while AI cars read
		// fireInput from their AI_car script.
		if (!AI_car)
		{
			auto_fire = UI_elements_scr.auto_fire;
			fireInput = UI_elements_scr.fireInput;
			if (car_HP_temp != Car_HP)
			{
				// With 25 of 100 HP, the fill is 0.25 and the color sits 0.75 of the way toward
				// red.
				Image_fill_HP.color = Color.Lerp(color_start, color_end, 1f - Car_HP / start_car_HP);
				Image_fill_HP.fillAmount = Car_HP / start_car_HP;
				car_HP_temp = Car_HP;
			}
		}
		else
		{
			fireInput = AI_car_scr.fireInput;
			// AI bars are only drawn below mode id 3, which matches Start hiding them otherwise.
			if (mode_game_id < 3 && car_HP_temp != Car_HP)
			{
				Image_fill_HP.color = Color.Lerp(color_start, color_end, 1f - Car_HP / start_car_HP);
				Image_fill_HP.fillAmount = Car_HP / start_car_HP;
				car_HP_temp = Car_HP;
			}
		}
		Car_HP = Mathf.Clamp(Car_HP, 0f, start_car_HP);
		if (Car_HP < 20f && !Smoke.activeInHierarchy)
		{
			Smoke.SetActive(true);
		}
		if (Car_HP <= 0f)
		{
			// An active Explosion marks the car as destroyed, so this block runs once per death.
			// resp deactivates Explosion to re-arm it.
			if (!Explosion.activeInHierarchy)
			{
				StartCoroutine("inst_whell");
				car_controller.skidSound.volume = 0f;
				if (!AI_car)
				{
					VehicleDamage_scr.enabled = false;
					image_aim.gameObject.SetActive(false);
					CarCamera.distance = 10f;
					CarCamera.height = 10f;
				}
				else
				{
					Image_fill_HP.transform.parent.gameObject.SetActive(false);
				}
				car_controller.enabled = false;
				Explosion.SetActive(true);
				my_rig.AddForce(Vector3.up * 400000f);
				my_rig.AddTorque(Vector3.back * 200000f);
				my_material[id_material_car_body] = car_body_dest;
				car_body_renderer.materials = my_material;
				// Below mode id 5, the car that last hit this one gets a crash point. In mode ids
				// 5–7, the bomb is reported with code 2, and mode id 9 clears the player's race
				// info.
				if (mode_game_id < 5)
				{
					mode_game_scr.add_crash_point(id_car_clash, 1);
				}
				else
				{
					if (mode_game_id < 8)
					{
						mode_game_scr.add_handed_bomb(id_car_bomb, 2);
					}
					if (mode_game_id == 9 && !AI_car)
					{
						mode_game_scr.up_info_race = false;
					}
				}
				// Slow motion plays when the player dies or when the player's car caused the
				// death.
				if (id_car_clash == id_car_select || !AI_car)
				{
					StartCoroutine(slow_time());
				}
				if (respawn)
				{
					// timer_respawn only drives the on-screen countdown; resp itself waits its own
					// 5 s.
					StartCoroutine("resp");
					if (!AI_car)
					{
						timer_respawn = 5f;
						text_resp.gameObject.SetActive(true);
						UI_elements_scr.panel_control[PlayerPrefs.GetInt("control")].SetActive(false);
					}
				}
			}
			if (!AI_car && timer_respawn > 0f)
			{
				timer_respawn -= Time.deltaTime;
				// A remaining time of 3.27 s shows as "RESPAWN (3.3)".
				text_resp.text = "RESPAWN (" + Mathf.Round(timer_respawn * 10f) / 10f + ")";
			}
		}
		if (Car_HP > 0f && mode_game_id != 3 && mode_game_id != 4)
		{
			if (Weapon == TypeWeapon.rocket)
			{
				if (number_rocket > 0)
				{
					if (timer_reload_rocket <= 0f)
					{
						// Firing needs ammo, a finished reload, and either fire input or auto-fire
						// on a target with a clear line of sight.
						if (fireInput > 0f || (select_target != null && auto_fire && !Line_sight))
						{
							Fire();
						}
					}
					else
					{
						timer_reload_rocket -= Time.deltaTime;
						if (!AI_car)
						{
							// With 0.5 s of the 2 s reload left, the icon fill is 0.75.
							icon_rocket_fill.fillAmount = 1f - timer_reload_rocket / 2f;
						}
					}
				}
				auto_aim();
			}
			if (Weapon == TypeWeapon.bullet)
			{
				if (number_bullet > 0)
				{
					if (timer_reload_bullet <= 0f)
					{
						if (fireInput > 0f || (select_target != null && auto_fire && !Line_sight))
						{
							Fire();
							// The muzzle effect is shown only while the player is firing with
							// visible weapons, and it goes off as soon as input stops or ammo runs
							// out.
							if (!AI_car && show_weapon == 0 && !RIFLE_fire.activeInHierarchy)
							{
								RIFLE_fire.SetActive(true);
							}
						}
						else if (!AI_car && show_weapon == 0 && RIFLE_fire.activeInHierarchy)
						{
							RIFLE_fire.SetActive(false);
						}
					}
					else
					{
						timer_reload_bullet -= Time.deltaTime;
					}
				}
				else if (!AI_car && show_weapon == 0 && RIFLE_fire.activeInHierarchy)
				{
					RIFLE_fire.SetActive(false);
				}
				// Aiming keeps running while the car is alive and armed, even with no ammo left.
				auto_aim();
			}
		}
		if (time_after_hit > 0f)
		{
			time_after_hit -= Time.deltaTime;
		}
		if (timer_getting_bomb > 0f)
		{
			timer_getting_bomb -= Time.deltaTime;
		}
		// The bomb hint is rewritten once each time up_info_about_bomb is cleared, which happens
		// on handoff checks and in resp.
		if (mode_game_id > 4 && mode_game_id < 8 && !AI_car && !up_info_about_bomb)
		{
			if (bomb)
			{
				Text_hint_bomb_transfer.color = Color.red;
				Text_hint_bomb_transfer.text = Localization.text_message[31];
			}
			else
			{
				Text_hint_bomb_transfer.color = Color.green;
				Text_hint_bomb_transfer.text = Localization.text_message[32];
			}
			up_info_about_bomb = true;
		}
		if (hit_col != null)
		{
			id_car_clash = hit_col.transform.GetComponent<RCCCarControllerV2>().ID_Car;
			// The damage is clamped to 1..25, then raised 15% per difficulty level. A raw 30
			// becomes 25, and at complexity 2 that gives 25 + 7.5 = 32.5.
			hit_damage = Mathf.Clamp(hit_damage, 1f, 25f);
			hit_damage += hit_damage * (game_complexity * 0.15f);
			// In mode ids 5–7 collisions cost no HP. Instead, a hit can take the bomb from a live
			// carrier whose lock has run out, if this car holds none.
			if (mode_game_id < 5 || mode_game_id > 7)
			{
				Car_HP -= hit_damage;
			}
			else
			{
				weaponry hit_weaponry = hit_col.transform.GetComponent<weaponry>();
				if (hit_weaponry.timer_getting_bomb <= 0f)
				{
					if (!bomb && hit_weaponry.Car_HP > 0f && hit_weaponry.bomb)
					{
						id_car_bomb = hit_col.transform.GetComponent<RCCCarControllerV2>().ID_Car;
						hit_weaponry.bomb = false;
						if (hit_col.transform.GetComponent<AI_car>() != null)
						{
							hit_col.transform.GetComponent<AI_car>().timer_select_id_target = 0f;
						}
						bomb_obj = hit_weaponry.bomb_obj;
						// Child 0 of the bomb is shown only when the new holder is an AI car.
						bomb_obj.transform.GetChild(0).gameObject.SetActive(AI_car);
						bomb_obj.transform.position = point_bomb.transform.position;
						bomb_obj.transform.rotation = point_bomb.transform.rotation;
						bomb_obj.transform.SetParent(transform);
						timer_getting_bomb = 1f;
						mode_game_scr.add_handed_bomb(id_car_bomb, 1);
						bomb = true;
					}
					up_info_about_bomb = false;
				}
			}
			// Pushes against the current vertical velocity: down when rising and up when falling.
			my_rig.AddForce(Vector3.down * (my_rig.velocity.y * 1000f));
			if (Mathf.Round(hit_damage) > 0f && !AI_car)
			{
				// Toggling the text off and on restarts it before the 1.5 s fade.
				Text_loss_HP.gameObject.SetActive(false);
				Text_loss_HP.gameObject.SetActive(true);
				Text_loss_HP.text = "-" + Mathf.Round(hit_damage);
				Text_loss_HP.CrossFadeAlpha(0f, 1.5f, false);
				// 32.5 damage gives a shake of about 0.41.
				CarCamera.Shaking = hit_damage / 80f;
				if (mode_game_scr.ModeGameSetting == mode_game.ModeGame.WRECKING_MATCH_last_man_standing)
				{
					mode_game.timer_hit = 30f;
				}
				// pos_hit is the other car's position in this car's local space. Hits near a
				// weakened front or rear corner tilt the matching wheel by 5°.
				if (Strength_front < 50f && Strength_front > 10f)
				{
					if (pos_hit.x < -2f && pos_hit.z > 1f)
					{
						wheel_mesh[2].GetChild(0).transform.localEulerAngles = new Vector3(0f, 5f, 0f);
					}
					if (pos_hit.x > 2.5f && pos_hit.z > 3f)
					{
						wheel_mesh[1].GetChild(0).transform.localEulerAngles = new Vector3(0f, 5f, 180f);
					}
				}
				if (Strength_back < 50f && Strength_back > 10f)
				{
					if (pos_hit.x < -2f && pos_hit.z < -3f)
					{
						wheel_mesh[3].GetChild(0).transform.localEulerAngles = new Vector3(0f, 5f, 0f);
					}
					if (pos_hit.x > 1f && pos_hit.z < -2.5f)
					{
						wheel_mesh[0].GetChild(0).transform.localEulerAngles = new Vector3(0f, 5f, 180f);
					}
				}
			}
			// When the player's car caused the hit, damage is credited and an info text is shown.
			// Side hits (|x| > 3, |z| < 2) show code 4 above 10 damage, otherwise code 3. Front
			// hits show 1, rear hits 2, and a kill shows 6.
			if (id_car_select == id_car_clash)
			{
				if (Mathf.Round(hit_damage) > 0f)
				{
					mode_game_scr.add_damage_player((int)hit_damage);
				}
				if (Mathf.Abs(pos_hit.x) > 3f && Mathf.Abs(pos_hit.z) < 2f)
				{
					if (hit_damage > 10f)
					{
						UI_elements_scr.show_text_info(4);
					}
					else
					{
						UI_elements_scr.show_text_info(3);
					}
				}
				if (Mathf.Abs(pos_hit.x) < 1f && pos_hit.z > 3f)
				{
					UI_elements_scr.show_text_info(1);
				}
				if (Mathf.Abs(pos_hit.x) < 1f && pos_hit.z < -3f)
				{
					UI_elements_scr.show_text_info(2);
				}
				if (Car_HP <= 0f)
				{
					UI_elements_scr.show_text_info(6);
				}
			}
			// Clearing both fields makes each recorded collision count once.
			hit_damage = 0f;
			hit_col = null;
		}
		if (damage_temp > 0f)
		{
			// Difficulty adds 20% per level, and player armor removes its percentage. A bullet's 1
			// damage at complexity 1 becomes 1.2, and 25 armor brings that to 0.9.
			damage_temp += damage_temp * (game_complexity * 0.2f);
			if (!AI_car)
			{
				damage_temp -= damage_temp * car_player_armor / 100f;
			}
			Car_HP -= damage_temp;
			// Player stats and info texts are credited only when an AI car takes the hit and the
			// player caused it.
			if (AI_car)
			{
				if (Car_HP <= 0f && id_car_clash == id_car_select)
				{
					UI_elements_scr.show_text_info(6);
				}
				if (id_car_select == id_car_clash)
				{
					if (damage_temp > 5f)
					{
						UI_elements_scr.show_text_info(5);
					}
					mode_game_scr.add_damage_player((int)damage_temp);
				}
			}
			damage_temp = 0f;
		}
		if (mode_game_id > 7 && ChekPoint != null)
		{
			// Coming within 15 units of the current checkpoint child counts as reaching it, and
			// the index then advances and wraps.
			float dist = Vector3.Distance(my_transform.position, ChekPoint.GetChild(id_chek_point).position);
			if (dist < 15f)
			{
				for (int i = 0; i < mode_game_scr.player_info.Length; i++)
				{
					// The first pass of checkpoint 0 with zero points scores nothing. Points stop
					// at game_goal × 4 except in mode id 9, and a destroyed car advances without
					// scoring.
					if (car_controller.ID_Car == mode_game_scr.player_info[i].id_car && (id_chek_point > 0 || mode_game_scr.player_info[i].points > 0) && (mode_game_scr.player_info[i].points < mode_game_scr.game_goal * 4 || mode_game_id == 9))
					{
						if (Car_HP > 0f)
						{
							mode_game_scr.add_crash_point(car_controller.ID_Car, 1);
						}
						break;
					}
				}
				id_chek_point++;
				if (id_chek_point >= ChekPoint.childCount)
				{
					id_chek_point = 0;
				}
			}
		}
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so at 0.3 the slow motion lasts about 3.3 real seconds.
	/// </summary>
	private IEnumerator slow_time()
	{
		Time.timeScale = 0.3f;
		yield return new WaitForSeconds(1f);
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Hides the four wheels and their colliders and launches a loose wheel prefab from each wheel
	/// pose. resp shows them again.
	/// </summary>
	private IEnumerator inst_whell()
	{
		yield return new WaitForSeconds(0.01f);
		for (int i = 0; i < wheel_mesh.Length; i++)
		{
			wheel_mesh[i].gameObject.gameObject.SetActive(false);
			wheel_collider[i].gameObject.SetActive(false);
			GameObject wheel = Instantiate(Resources.Load("Prefabs/pref_wheel_sedan", typeof(GameObject)), wheel_mesh[i].position, wheel_mesh[i].rotation) as GameObject;
			wheel.GetComponent<Rigidbody>().AddRelativeForce(Vector3.up * 20000f);
		}
	}

	/// <summary>
	/// Waits 5 s of scaled time, then restores the spawn pose, HP, side strengths and ammo, and
	/// puts the rigidbody to sleep.
	/// </summary>
	public IEnumerator resp()
	{
		yield return new WaitForSeconds(5f);
		my_transform.position = spawn_pos;
		my_transform.rotation = spawn_rot;
		Strength_front = 100f;
		Strength_back = 100f;
		Car_HP = start_car_HP;
		number_rocket = PlayerPrefs.GetInt("car_up_" + id_car_select + "_4") * 10;
		number_bullet = PlayerPrefs.GetInt("car_up_" + id_car_select + "_5") * 50;
		// These are the rest angles. Indices 0 and 1 keep z at 180, and the hit tilts only add 5°
		// of y.
		wheel_mesh[0].GetChild(0).transform.localEulerAngles = new Vector3(0f, 0f, 180f);
		wheel_mesh[1].GetChild(0).transform.localEulerAngles = new Vector3(0f, 0f, 180f);
		wheel_mesh[2].GetChild(0).transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		wheel_mesh[3].GetChild(0).transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		my_rig.Sleep();
		if (!AI_car)
		{
			VehicleDamage_scr.enabled = true;
			VehicleDamage_scr.Repair();
			text_number_bullet.text = "" + number_bullet;
			text_number_rocket.text = "" + number_rocket;
			text_resp.gameObject.SetActive(false);
			UI_elements_scr.panel_control[PlayerPrefs.GetInt("control")].SetActive(true);
			CarCamera.distance = camera_distance_start;
			CarCamera.height = camera_height_start;
		}
		else
		{
			if (mode_game_id < 3)
			{
				Image_fill_HP.transform.parent.gameObject.SetActive(true);
			}
		}
		my_material[id_material_car_body] = car_body_temp;
		car_body_renderer.materials = my_material;
		up_info_about_bomb = false;
		// Re-enabling control and deactivating Explosion lets the destruction block in Update run
		// again on the next death.
		car_controller.enabled = true;
		Explosion.SetActive(false);
		Smoke.gameObject.SetActive(false);
		for (int i = 0; i < wheel_mesh.Length; i++)
		{
			wheel_mesh[i].gameObject.gameObject.SetActive(true);
			wheel_collider[i].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Reached through SendMessage, for example from another car's bullet in Fire. The value waits
	/// for the next Update, and a later call in the same frame overwrites it. A destroyed car
	/// ignores it.
	/// </summary>
	private void ApplyDamage(float damage)
	{
		if (Car_HP > 0f)
		{
			damage_temp = damage;
		}
	}

	/// <summary>
	/// Does no ammo or reload check of its own; Update checks both before calling it.
	/// </summary>
	public void Fire()
	{
		if (Weapon == TypeWeapon.rocket)
		{
			// The rocket inherits the car's speed, the launcher's ID and the current target, if
			// there is one.
			GameObject rocket = Instantiate(Resources.Load("Prefabs/rocket", typeof(GameObject)), point_spawn_rocket.position, point_spawn_rocket.rotation) as GameObject;
			Rrojectile rocket_scr = rocket.transform.GetComponent<Rrojectile>();
			rocket_scr.start_speed_rocket = car_controller.speed;
			rocket_scr.id_car_launched = car_controller.ID_Car;
			if (select_target != null)
			{
				rocket_scr.target = select_target;
			}
			number_rocket--;
			if (!AI_car)
			{
				text_number_rocket.text = "" + number_rocket;
			}
			timer_reload_rocket = 2f;
		}
		if (Weapon == TypeWeapon.bullet)
		{
			RaycastHit hit;
			Vector3 dir = point_spawn_bullet.TransformDirection(Vector3.forward);
			Ray ray = new Ray(point_spawn_bullet.position, dir);
			// The bullet is a 100-unit raycast. A miss draws the trail to a point 50 units ahead.
			if (Physics.Raycast(point_spawn_bullet.position, dir, out hit, 100f))
			{
				GameObject trail = Instantiate(Resources.Load("Prefabs/trail", typeof(GameObject)), point_spawn_bullet.position, point_spawn_bullet.rotation) as GameObject;
				trail.GetComponent<TrailInstance>().Calculate(60f, point_spawn_bullet.position, hit.point);
				Instantiate(Resources.Load("Prefabs/hit_bullets", typeof(GameObject)), hit.point, Quaternion.FromToRotation(Vector3.forward, hit.normal));
				if (hit.collider.tag == "car")
				{
					// A car hit costs the victim 1 damage before its own scaling, and marks this
					// car as its last attacker.
					hit.transform.SendMessage("ApplyDamage", 1);
					hit.transform.GetComponent<weaponry>().id_car_clash = car_controller.ID_Car;
				}
			}
			else
			{
				Vector3 point = ray.GetPoint(50f);
				GameObject trail = Instantiate(Resources.Load("Prefabs/trail", typeof(GameObject)), point_spawn_bullet.position, point_spawn_bullet.rotation) as GameObject;
				trail.GetComponent<TrailInstance>().Calculate(60f, point_spawn_bullet.position, point);
			}
			number_bullet--;
			if (!AI_car)
			{
				text_number_bullet.text = "" + number_bullet;
			}
			my_audio.Play();
			timer_reload_bullet = 0.15f;
		}
	}

	/// <summary>
	/// Aims the active spawn point at select_target. It drops the target when it leaves the local
	/// window |x| ≤ 10, 1 ≤ z ≤ 100.
	/// </summary>
	private void auto_aim()
	{
		if (select_target != null)
		{
			if (Weapon == TypeWeapon.rocket)
			{
				point_spawn_rocket.LookAt(select_target);
			}
			if (Weapon == TypeWeapon.bullet)
			{
				point_spawn_bullet.LookAt(select_target);
			}
			Vector3 local_target = transform.InverseTransformPoint(select_target.position);
			if (Mathf.Abs(local_target.x) > 10f || local_target.z > 100f || local_target.z < 1f)
			{
				select_target = null;
			}
			else if (!AI_car)
			{
				// The aim marker shrinks with distance as 70 − distance, clamped to 30..70. At 25
				// units it is 45, and at 50 units 20 is clamped to 30.
				Line_sight = Physics.Linecast(my_transform.position, select_target.position, 1 << LayerMask.NameToLayer("Building"));
				float size_aim = Vector3.Distance(my_transform.position, select_target.position);
				size_aim = 70f - size_aim;
				size_aim = Mathf.Clamp(size_aim, 30f, 70f);
				if (!Line_sight)
				{
					image_aim.gameObject.SetActive(true);
				}
				else
				{
					image_aim.gameObject.SetActive(false);
				}
				size_image_aim.sizeDelta = new Vector2(size_aim, size_aim);
				image_aim.position = Camera.main.WorldToScreenPoint(select_target.position);
			}
			reset_position = false;
		}
		else
		{
			for (int i = 0; i < target.Length; i++)
			{
				Vector3 local_target = transform.InverseTransformPoint(target[i].position);
				// Acquiring a target is stricter than keeping one. It needs x > 0 and z > 10,
				// takes the first live match and then stops.
				if (target[i].root.GetComponent<weaponry>().Car_HP > 0f && Mathf.Abs(local_target.x) < 10f && local_target.z > 10f && local_target.z < 100f && local_target.x > 0f && select_target == null)
				{
					select_target = target[i];
					break;
				}
			}
			// Runs once after a target is lost, pointing the spawn points back to local (0.3, 90,
			// 0) and hiding the marker.
			if (!reset_position)
			{
				if (!AI_car)
				{
					Line_sight = false;
					image_aim.gameObject.SetActive(false);
				}
				if (Weapon == TypeWeapon.rocket)
				{
					point_spawn_rocket.localEulerAngles = new Vector3(0.3f, 90f, 0f);
				}
				if (Weapon == TypeWeapon.bullet)
				{
					point_spawn_bullet.localEulerAngles = new Vector3(0.3f, 90f, 0f);
				}
				reset_position = true;
			}
		}
	}

	private void OnCollisionEnter(Collision col)
	{
		if (Car_HP > 0f)
		{
			if (time_after_hit <= 0f)
			{
				foreach (ContactPoint contactPoint in col.contacts)
				{
					// sqrMagnitude above 400 means a relative speed above 20. Only the first
					// contact point positions the sparks.
					if (col.relativeVelocity.sqrMagnitude > 400f && quality_graphics != 0)
					{
						Sparkles_glass.transform.position = contactPoint.point;
						Sparkles_glass.SetActive(true);
					}
					Sparkles.transform.position = contactPoint.point;
					Sparkles.SetActive(true);
					break;
				}
				time_after_hit = 0.7f;
				if (col.collider.tag == "car")
				{
					hit_col = col.transform;
					pos_hit = transform.InverseTransformPoint(col.transform.position);
					// A rear contact (z ≤ 0) divides by 1, while a car ahead divides by |z| × 10.
					// At relative speed 30 (900), a car behind gives 15, and one 2 units ahead
					// gives 0.75.
					hit_damage = col.relativeVelocity.sqrMagnitude / ((pos_hit.z <= 0f) ? 1f : (Mathf.Abs(pos_hit.z) * 10f)) / 60f;
				}
			}
			// Strength loss ignores the hit cooldown and uses the square of relative speed divided
			// by 80. At speed 30 that is 11.25, taken from the side that was hit.
			if (Strength_front > 0f || Strength_back > 0f)
			{
				pos_hit = transform.InverseTransformPoint(col.transform.position);
				dmg_Strength = col.relativeVelocity.sqrMagnitude / 80f;
				if (pos_hit.z > 0f)
				{
					Strength_front -= dmg_Strength;
				}
				if (pos_hit.z < 0f)
				{
					Strength_back -= dmg_Strength;
				}
			}
		}
	}
}
