/*
 * Draws a top-down minimap. After a one-second delay it spawns an arrow for every car and a border
 * arrow for each AI car. Each LateUpdate it keeps the rig above the player and moves every enemy
 * arrow onto its car. An enemy farther than radarDistance from the background centre is shown by
 * its border arrow, placed at that distance in the car's direction, and dead cars show neither.
 * LateUpdate does nothing until the coroutine started from OnEnable has filled target.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Mini radar.
/// </summary>
public class radar : MonoBehaviour
{

	public GameObject pref_arrow_border;
	public GameObject pref_arrow;
	public float Scale_arrow = 20f;//маштаб стрелки
	public float Scale_arrow_borders = 30f;//маштаб стрелки границы

	public float radar_size = 50f;//масштаб всего радара
	public float radarDistance = 40f;//масштаб видимой области, внутри радара
	public float backgroundScale = 40f;//маштаб фона радара
	/// <summary>
	/// Degrees added to each enemy car's yaw before it becomes that arrow's rotation.
	/// </summary>
	public float changeArrowAxis = 0;
	[Range(0f,1f)]
	public float posY = 0; //смещение радара по вертикали
	[Range(0f,1f)]
	public float posX = 0; //смещение радара по горизонтали
	//размер радара в ПРОЦЕНТАХ!!!   // 1 = 100% экрана высоты!!!//0.2=20%ширины,высоты радара
	[Range(0f,1f)]
	public float radarScale = 0; 
	/// <summary>
	/// Read from PlayerPrefs; values above 7 deactivate every border arrow when it is created.
	/// </summary>
	private int mode_game_id;
	public bool color_arrow_RGB;
	Transform helpTransform;
	Transform radar_camera;
	Transform radarBG;
	/// <summary>
	/// borders_arrow, arrow_mas_target and target_car_mas are parallel arrays with one slot per AI
	/// car, all using the same index.
	/// </summary>
	Transform[] borders_arrow; //область видимости
	Transform[] target; //объект отслеживания
	Transform[] arrow_mas_target; 
	Transform[] target_car_mas; 
	Transform car_player;
	Transform my_transform;
	UI_elements UI_elements_scr; 

	void Start ()
	{
		mode_game_id = PlayerPrefs.GetInt("mode_game");		
		UI_elements_scr = Camera.main.GetComponent<UI_elements>();
		if (PlayerPrefs.GetInt("show_minimap") == 1) 
		{
			gameObject.SetActive (false);
			this.enabled = false;
			}
		my_transform = transform;
		radarBG = my_transform.Find("radarBG");
		radar_camera = my_transform.Find ("RadarCamera");
		helpTransform = my_transform.Find("helpTransform");

	}

	/// <summary>
	/// The arrows are built on the first enable; later enables reuse them.
	/// </summary>
	public void  OnEnable (){if (target == null) StartCoroutine("target_ident");}

	IEnumerator target_ident()
	{
		// The wait also lets Start run first, because OnEnable fires before Start and
		// UI_elements_scr is only set in Start.
		yield return new WaitForSeconds(1);//ждать пока загрузится все
		target = new Transform[UI_elements_scr.car_target.Length];
		for(int i = 0; i < UI_elements_scr.car_target.Length;i++)
		{	target[i] = UI_elements_scr.car_target[i].transform.root;}
		// These arrays have one slot fewer than there are cars, so initialization_radar expects
		// exactly one car with AIController false.
		arrow_mas_target = new Transform[target.Length-1];
		target_car_mas = new Transform[target.Length-1];
		borders_arrow = new Transform[target.Length-1];
		initialization_radar();
	}
	void LateUpdate ()
	{
		if(target != null)
		{ 
			// The rig sits at height 30 and copies only the player's yaw, so radarBG (local y -20)
			// ends up at world height 10, below the arrows at 20.
			my_transform.position = new Vector3(car_player.position.x , 30, car_player.position.z);
			my_transform.rotation = Quaternion.Euler(0, car_player.eulerAngles.y, 0);
			for(int j = 0; j < target_car_mas.Length; j++)
			{
				Quaternion arrow_rotation = Quaternion.Euler(90f,target_car_mas[j].eulerAngles.y + changeArrowAxis, 0f); 
				arrow_mas_target[j].rotation = arrow_rotation; 
				Vector3 arrow_pos = new Vector3(target_car_mas[j].position.x,20,target_car_mas[j].position.z);
				arrow_mas_target[j].position = arrow_pos;

				if (target_car_mas [j].root.GetComponent<weaponry> ().Car_HP > 0f) {
					// The distance is measured in 3D and includes the 10-unit height gap. With
					// radarDistance 40, an enemy 50 units away horizontally gives about 51 and
					// switches to its border arrow.
					if (Vector3.Distance (radarBG.position, arrow_pos) > radarDistance) { //проверка маштабирования радара и дистанцией до машины
						helpTransform.LookAt (arrow_mas_target [j]);
						// helpTransform shares radarBG's position and looks at the arrow, so this
						// point lies radarDistance along the line to the enemy. Only its x and z
						// are used, so the border arrow keeps its own height.
						Vector3 border_pos = radarBG.position + radarDistance * helpTransform.forward;
						borders_arrow [j].LookAt (arrow_mas_target [j]);
						// Keeps only the yaw from LookAt and lays the sprite flat.
						borders_arrow [j].rotation = Quaternion.Euler (90, borders_arrow [j].eulerAngles.y, 0f);
						borders_arrow [j].position = new Vector3 (border_pos.x, borders_arrow [j].position.y, border_pos.z);
						borders_arrow [j].gameObject.layer = LayerMask.NameToLayer ("Radar");
						arrow_mas_target [j].gameObject.layer = LayerMask.NameToLayer ("Invisible");
					} else {
						borders_arrow [j].gameObject.layer = LayerMask.NameToLayer ("Invisible");
						arrow_mas_target [j].gameObject.layer = LayerMask.NameToLayer ("Radar");
					}
				} else {
					borders_arrow [j].gameObject.layer = LayerMask.NameToLayer ("Invisible");
					arrow_mas_target [j].gameObject.layer = LayerMask.NameToLayer ("Invisible");
				}
			}
		}
	}

	void initialization_radar()
	{
		int g = 0;
		int p = 0;
		for(;g < target.Length;g++)
		{
			GameObject obj_arrow = (GameObject)Instantiate (pref_arrow, target[g].position, Quaternion.identity);
			obj_arrow.transform.localScale = new Vector3 (Scale_arrow, Scale_arrow, 1f);//Маштаб
			if(target[g].GetComponent<RCCCarControllerV2>().AIController == false)//если игрок
			{ 
				// The player's arrow is parented to the rig at its centre, so it follows and turns
				// with the rig without any per-frame update.
				car_player = target[g];
				obj_arrow.transform.SetParent(my_transform);
				obj_arrow.transform.localPosition = new Vector3(0f,-15f,0f);
				obj_arrow.transform.localRotation = Quaternion.Euler(90f,0f,0f);
			}
			else
			{
				GameObject obj_border_arrow = (GameObject)Instantiate (pref_arrow_border, target[g].position, Quaternion.identity);
				obj_border_arrow.transform.localScale = new Vector3 (Scale_arrow_borders, Scale_arrow_borders, 1f);//Маштаб
				if(mode_game_id > 7) { obj_border_arrow.SetActive(false); }
				// Each border arrow gets its own height between 20.5 and 21.5.
				float rand_y = UnityEngine.Random.Range(20.5f,21.5f);
				obj_border_arrow.transform.position = new Vector3(0f,rand_y,0f);
				borders_arrow[p] = obj_border_arrow.transform;//копирую объекты, в массив
				Color color_arrow;
				if(color_arrow_RGB)
				{//случайный цвет
				float color_1 = UnityEngine.Random.Range(0f,1f);
				float color_2 = UnityEngine.Random.Range(0f,1f);
				float color_3 = UnityEngine.Random.Range(0f,1f);
					color_arrow = new Color(color_1,color_2,color_3, 0.8f);
					// The same random colour is written to the car's car_body_temp, so the car and
					// its markers match.
					target[g].GetComponent<weaponry>().car_body_temp.color = color_arrow;
				}
				else{
					color_arrow = Color.gray;
				}
				obj_border_arrow.GetComponent<SpriteRenderer>().color = color_arrow;//красить метки вражеских машин колором, для стрелок и для цветов маштабирования не зависит
				target_car_mas[p] = target[g];
				arrow_mas_target[p] = obj_arrow.transform;
				// Height 81 lasts only until the next LateUpdate, which moves the arrow to 20.
				arrow_mas_target[p].position = new Vector3(target[g].position.x , 81 , target[g].position.z); 
				obj_arrow.GetComponent<SpriteRenderer>().color = color_arrow;//красить в цвет
				p++;
			}
		}

		radarBG.localPosition = new Vector3 (0f, -20f, 0f);
		radarBG.localScale = new Vector3 (backgroundScale,backgroundScale,backgroundScale);

		helpTransform.localPosition = radarBG.localPosition;

		radar_camera.GetComponent<Camera>().orthographicSize = radar_size;
		// posX and posY are clamped before the rect is built, so the radar stays on the screen.
		if(posX > (1f - ((radarScale * Screen.height) / Screen.width))) {posX =  1f - ((radarScale * Screen.height) / Screen.width);}
		if(posY > (1f - (radarScale))) {posY = 1f - (radarScale);} 
		// The width is radarScale times screen height over screen width, which makes the viewport
		// square in pixels. On 1920x1080 with radarScale 0.2 it is 0.1125 wide and 0.2 high, so
		// posX is capped at 0.8875 and posY at 0.8.
		radar_camera.GetComponent<Camera>().rect = new Rect(posX, posY, radarScale*Screen.height/Screen.width, radarScale);
	}

}
