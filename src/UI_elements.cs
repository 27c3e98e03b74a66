using UnityEngine;
using System.Collections;
using UnityEngine.UI;
// Class for hold information of deform mesh
class meshVerts {
// current vertex information
    public Vector3[] verts;
// initial vertex information
    public Vector3[] initialVerts;
}

/// <summary>
/// Race screen: spawns the player and rival cars in Awake, loads settings and shows the mode goal
/// in Start, then updates gasInput, brakeInput, steerInput and fireInput each frame from the chosen
/// control scheme.
/// </summary>
public class UI_elements : MonoBehaviour
{	
	//управлять машиной можно тремя способами
	public enum TypeCarControl  {Button, SteeringWheel, Accel};
	//переменна€ хранит выбраный способом управлени€ машиной
	public TypeCarControl CarControl;
	
	//#############################################################
	// входные параметры управлени€ машиной
	//#############################################################
	[HideInInspector] public float fireInput = 0f;
	[HideInInspector] public float gasInput = 0f;
	[HideInInspector] public float brakeInput = 0f;
	[HideInInspector] public float steerInput = 0f;
	private int id_car_select;
	private int mode_game_id;
	private int game_goal;
	[HideInInspector] public bool auto_fire = false;

	//пауза
	private bool paused;
	
	//#############################################################
	// ссылки на виртуальные джойстики 
	//#############################################################
	[HideInInspector] public VirtualJoystick VirtualJoystick_gas;
	[HideInInspector] public VirtualJoystick VirtualJoystick_Break;
	[HideInInspector] public VirtualJoystick VirtualJoystick_Fire;
	[HideInInspector] public VirtualJoystick VirtualJoystick_SteerInput;
	[HideInInspector] public VirtualJoystick VirtualJoystick_Left;
	[HideInInspector] public VirtualJoystick VirtualJoystick_Right;
	
	//#############################################################
	//точки спавна машин игрока
	//#############################################################
	public GameObject point_spawn_car;
	
	//#############################################################
	//ссылки на объекты государственного назначени€
	//#############################################################
	public GameObject image_aim;// префаб картинки пр€ницельного кресла
	public GameObject pref_rocket; // зараженый префаб ракетой
	public GameObject panel_paused; // “ут хран€тс€ кнопки в паузе
	public GameObject panel_info; // UI инфо - в целом
	public GameObject radar; // —сылка на радар
	public GameObject button_paused; // Ёто вызов и скрытие панели паузы
	public GameObject finish_info; // ѕанель после финиша
	public GameObject paused_setting; // setting в паузе

	public GameObject point_track_trick;
	public GameObject ChekPoint;

	// ссылки на машины - игрока и мишень
	public GameObject obj_PLAYER;
	public GameObject obj_DAMAGE;
	
	// здесь выводим очки и параметры на экран
	public	Text Text_points;
	
	// награда в очках и в долл
	public Text text_reward_rating;
	public Text text_reward_money;

	public Text text_PLACE;
	public Text text_PLAYER;
	public Text text_attainment;
	public Text text_finish_damage;

	public Slider Slider_dist;
	public Slider Slider_height;

	// массив префобов машин
	public GameObject[] car_player_all;
	//массив панелей управлени€ машины
	public GameObject[] panel_control;
	// массив машин, ссылки на созданные машины после игры
	[HideInInspector] public GameObject[] car_target;
	
	//#############################################################
	//ссылки на модули анимации
	//#############################################################
	public Light Directional_light;
	public AudioClip clip_bullet;
	public Toggle auto_fire_toggle;
	
	public Material car_body_dest;
	public Animator anim_panel_paused;

	//=====================================================
	//ссылки на тексты
	//=====================================================
	public Text Text_loss_HP; 

	public Text Text_tricks_info;
	public Text Text_tricks_numbers;
	public Text Text_time_left_number;
	public Text Text_point_number;
	public Text text_info; // Info
	public Text text_number_rocket;
	public Text text_number_bullet;

	public Text Text_RESP; // RESP в паузе
	public Text Text_info_paused_panel;// информаци€ в панели паузы
	public Text Text_info_condition_game; // Condition alert
	public Text text_click_to_continue;
	public Text text_countdown_start_race;

	public Text Text_goal_game; // ÷ели - игры
	public Text Text_no_weapon;
	public Text Text_button_continue;
	public Text Text_button_options;
	public Text Text_button_quit;

	public Text Text_damage_player; // заголовок панели финиша
	
	public Text Text_timer_hit; // отсариваем врем€ до поражени€
	public Text Text_time_race; // отсариваем врем€ до конца гонки

	public Text Text_camera_setting; // title
	public Text Text_camera_setting_dist; // title
	public Text Text_camera_setting_height; // title
	public Text Text_finish_setting_default;
	public Text Text_finish_continue;
	public Text text_player_number_finish;
	public Text Text_hint_bomb_transfer;
	//=====================================================
	//ссылки на графические элементы
	//=====================================================
	public Image Image_polosa_time_trick_fill; // «акраска свето жЄлтого - зеленое
	public Image Image_HP_car; // ¬ыкраска здоровь€
	//ссылки на индикаторы патронов
	public Image icon_rocket_fill;
	public Image icon_bullet_fill;
	public Text text_SpeedCar;
    
	
	void Awake ()
	{
		//получаем id выбранное игроком
		id_car_select = PlayerPrefs.GetInt("id_car_select");
		//создаЄм масиив машин, сслок, кол-во равное кол-ву мест €вл€п текущую игровую ситуацию
		car_target = new GameObject[5];
		//цикл создание машин
		for (int n = 0; n < point_spawn_car.transform.childCount; n++) {
			//на первом месте всегда машина игрока
			if (n == 0) {
				//выбираем машину игроку, по ID id_car_select
				for (int i = 0; i < car_player_all.Length; i++) {
					// The player prefab is the one whose ID_Car equals the saved id_car_select; if
					// none matches, slot 0 stays null, and if several match, each is spawned and
					// the last one is kept. car_target has five slots, so the spawn point must
					// have exactly five children for Start and timer_start, which touch every
					// slot.
					if (id_car_select == car_player_all [i].GetComponent<RCCCarControllerV2> ().ID_Car) { 
						//Cоздание игрока
						GameObject target_car = Instantiate (car_player_all [i]) as GameObject;
						//позиционируем игрока и центрируем камеру на игроке
						target_car.transform.position = point_spawn_car.transform.GetChild (n).transform.position;
						target_car.transform.rotation = point_spawn_car.transform.GetChild (n).transform.rotation;
						GetComponent<RCCCarCamera> ().playerCar = target_car.transform;
						
						//записываем ссылку на машину в массив машин 
						car_target [n] = target_car;
					}
				}
			} else {
				//выбираем случайно машину ии других игроков
				int id_car_random = 0;

				//выбираем рандом машину
				id_car_random = Random.Range (0, car_player_all.Length);
				//Cоздание машины
				GameObject target_car_01 = Instantiate (car_player_all [id_car_random]) as GameObject;
				//позиционируем машину
				target_car_01.transform.position = point_spawn_car.transform.GetChild (n).transform.position;
				target_car_01.transform.rotation = point_spawn_car.transform.GetChild (n).transform.rotation;
				//разбираем массив машин, если есть машина с текущим номером, то добавл€ем номер
				int id_car = n;
				// Gives the rival an ID that starts at its spawn index and steps up by one each
				// time an already placed car holds the current value. Slots below n are filled and
				// slot n is still null, so the else branch first fires there; later null slots
				// repeat the same assignment. Example: player ID 2, slot 2 starts at 2, meets the
				// player and becomes 3, passes slot 1 holding 1, and gets 3.
				for (int m = 0; m < car_target.Length; m++) {
					//если в масиве есть эллемент, и кол-елемента ему номер масива
					//перебираем все машины проставл€ем им собственне ID может их уже поставили или еще поставим
					if (car_target [m] != null & n != car_target.Length) {
						int get_id = car_target [m].GetComponent<RCCCarControllerV2> ().ID_Car;
						if (id_car == get_id) {
							id_car = get_id + 1;
						}
					} else {
						//присваиваем ID ии машине
						target_car_01.GetComponent<RCCCarControllerV2> ().ID_Car = id_car;
					}
				}


				//даЄм управление ии
				target_car_01.GetComponent<RCCCarControllerV2> ().AIController = true;
				//отключаем машиу от управлени€ игрока, урон не получаем
				Destroy (target_car_01.GetComponent<VehicleDamage> ());
				//записываем ссылку на машину в массив машин
				car_target [n] = target_car_01;
			}
		}
		// timeScale carries over between scenes and finish_race leaves it at 0, so each race sets
		// it back to 1 here.
		Time.timeScale = 1f;
		
	}
	// Use this for initialization
	void Start ()
	{
		// The stored int indexes panel_control, so the panels must be ordered Button,
		// SteeringWheel, Accel. A missing key reads 0 and picks buttons.
		CarControl = (TypeCarControl)PlayerPrefs.GetInt ("control");
		//включаем отображение панели машины управл€емой игроком
		panel_control[(int)CarControl].SetActive(true);

		//подгружаем настройки из реестра
		mode_game_id = PlayerPrefs.GetInt ("mode_game"); // ID режим
		game_goal = PlayerPrefs.GetInt ("game_goal"); // длительна€ ??????
		
		//если созхранили настройки на странице настроек, то загружаем и устанавливаем параметры
		replase_text ();

		//########################################################
		//применение настроек после страницы настроек
		//########################################################
		//если установлен флаг
		AudioListener.pause = (PlayerPrefs.GetInt ("sound") == 1) ? true : false;
		AudioListener.volume = PlayerPrefs.GetFloat ("volume");
		
		//далеко далека€ отрисовка
		Camera.main.farClipPlane = 160 + (50 * PlayerPrefs.GetInt ("quality_graphics"));
		
		//качество тени
		if (PlayerPrefs.GetInt ("shadow") == 0) {
			Directional_light.shadows = LightShadows.Soft;
		}
		if (PlayerPrefs.GetInt ("shadow") == 1) {
			Directional_light.shadows = LightShadows.None;
		}
		//настройка кнопки стрельбы, если средний или тел, то кнопку усилени€ нет
		if (PlayerPrefs.GetInt ("game_complexity") > 0) {
			// Hiding the toggle does not reset it; Update still reads isOn in the modes it
			// handles.
			auto_fire_toggle.gameObject.SetActive (false);
		} else {
			auto_fire_toggle.gameObject.SetActive (true);
		}
		//настройка камеры
		Slider_dist.value =  PlayerPrefs.GetFloat ("camera_setting_dist");
		Slider_height.value = PlayerPrefs.GetFloat ("camera_setting_height");
		// The sliders offset fixed bases: the defaults 0.5 and 0.25 give distance 5.5 and height
		// 2.25.
		GetComponent<RCCCarCamera>().distance = 5 + Slider_dist.value;
		GetComponent<RCCCarCamera>().height = 2+ Slider_height.value;

		//цикл выбираем и инициалицируем панель выбранного варианта управлени€
		for (int i = 0; i < panel_control[(int)CarControl].transform.childCount; i++) {
			// Every child of the chosen panel needs a VirtualJoystick. A role the panel lacks
			// leaves its field null, yet control_car reads the gas, brake and fire fields in every
			// scheme.
			for (int j = 0; j < 5; j++) {
				//#############################################################################
				//управление выбранного способа управлени€
				//#############################################################################
				//управление кнопками
				if (panel_control[(int)CarControl].transform.GetChild (i).GetComponent<VirtualJoystick> ().CarControl == VirtualJoystick.TypeCarControl.Gas) { 
					VirtualJoystick_gas = panel_control[(int)CarControl].transform.GetChild (i).GetComponent<VirtualJoystick> (); 
				}
				if (panel_control[(int)CarControl].transform.GetChild (i).GetComponent<VirtualJoystick> ().CarControl == VirtualJoystick.TypeCarControl.Break) { 
					VirtualJoystick_Break = panel_control[(int)CarControl].transform.GetChild (i).GetComponent<VirtualJoystick> ();
				}
				if (panel_control[(int)CarControl].transform.GetChild (i).GetComponent<VirtualJoystick> ().CarControl == VirtualJoystick.TypeCarControl.Fire) {
					VirtualJoystick_Fire = panel_control[(int)CarControl].transform.GetChild (i).GetComponent<VirtualJoystick> (); 
				}
				if (panel_control[(int)CarControl].transform.GetChild (i).GetComponent<VirtualJoystick> ().CarControl == VirtualJoystick.TypeCarControl.SteeringWheel) {
					VirtualJoystick_SteerInput = panel_control[(int)CarControl].transform.GetChild (i).GetComponent<VirtualJoystick> (); 
				}
				if (panel_control[(int)CarControl].transform.GetChild (i).GetComponent<VirtualJoystick> ().CarControl == VirtualJoystick.TypeCarControl.Left) {
					VirtualJoystick_Left = panel_control[(int)CarControl].transform.GetChild (i).GetComponent<VirtualJoystick> (); 
				}
				if (panel_control[(int)CarControl].transform.GetChild (i).GetComponent<VirtualJoystick> ().CarControl == VirtualJoystick.TypeCarControl.Right) {
					VirtualJoystick_Right= panel_control[(int)CarControl].transform.GetChild (i).GetComponent<VirtualJoystick> (); 
				}
				
			}
		}
		
		//выключаем игровое меню
		paused = false;
		
		//выключаем радар
		radar.SetActive (false);
		
		//выводим состав цели игры на экран
		if (mode_game_id < 8) {
			// Name index is mode + 6 for modes 0 to 6 and mode + 5 for modes 8 and up; mode 7
			// reuses index 12 like mode 6. Example: mode 5 shows "3 " + name 11, mode 6 "5 " +
			// name 12, mode 7 "10 " + name 12, mode 8 name 13.
			if (mode_game_id > 4) {
				int number = 0;
				if (mode_game_id == 5)
					number = 3;
				if (mode_game_id == 6)
					number = 5;
				if (mode_game_id == 7) { // макс
					number = 10;
					Text_info_paused_panel.text = number + " " + Localization.text_game_mode_name [12];
				} else {
					Text_info_paused_panel.text = number + " " + Localization.text_game_mode_name [mode_game_id + 6];
				}
			} else
				Text_info_paused_panel.text = Localization.text_game_mode_name [mode_game_id + 6];
		} else { // убить PLAYER
			Text_info_paused_panel.text = Localization.text_game_mode_name [mode_game_id + 5];
		}

		// All control panels share this parent; hiding it hides whichever scheme is active until
		// the countdown ends.
		panel_control[0].transform.parent.gameObject.SetActive (false);
		panel_info.SetActive (false);
		Text_info_condition_game.gameObject.SetActive (true);
		text_click_to_continue.text = Localization.text_message [6];
		text_click_to_continue.transform.parent.gameObject.SetActive (true);
		
		//панель паузы включена
		panel_paused.SetActive (true);
		
		//выводим информацию об услови€х игры
		if (mode_game_id == 0) {
			// Modes 0, 4 and 8 put game_goal before the goal text, and mode 2 puts it after.
			Text_info_condition_game.text = game_goal + " " + Localization.text_game_goal [mode_game_id];
		}
		if (mode_game_id == 1) {
			Text_info_condition_game.text = Localization.text_game_goal [mode_game_id];
		}
		if (mode_game_id == 2) {
			Text_info_condition_game.text = Localization.text_game_goal [mode_game_id] + " " + game_goal;
		}
		if (mode_game_id == 3) {
			Text_info_condition_game.text = Localization.text_game_goal [mode_game_id];
		}
		if (mode_game_id == 4) {
			Text_info_condition_game.text = game_goal + " " + Localization.text_game_goal [mode_game_id];
		}
		// Modes 5 to 7 share goal text 5 and show the bomb hint; modes 8 and 9 map to texts 6 and
		// 7. A mode above 9 leaves the condition text unchanged.
		if (mode_game_id > 4 & mode_game_id < 8) {
			Text_info_condition_game.text = Localization.text_game_goal [5];
			Text_hint_bomb_transfer.gameObject.SetActive (true);
		}
		if (mode_game_id == 8) {
			Text_info_condition_game.text = game_goal + " " + Localization.text_game_goal [6];
		}
		if (mode_game_id == 9) {
			Text_info_condition_game.text = Localization.text_game_goal [7];
		}
		anim_panel_paused.Play ("panel_paused_border_on");

		//запрещаем упровление машинами
		for (int i = 0; i < car_target.Length; i++) {
			// Cars stay locked until timer_start reaches GO; every one of the five slots must hold
			// a car here.
			car_target [i].GetComponent<RCCCarControllerV2> ().canControl = false;
		}
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		// In modes 3 and 4, auto_fire and the fire button's visibility are left as they are.
		if (mode_game_id < 3 || mode_game_id > 4) {//отображаем или нет кнопку автопострела
			auto_fire = auto_fire_toggle.isOn;
			if (auto_fire) {
				VirtualJoystick_Fire.gameObject.SetActive (false);
			} else if (!VirtualJoystick_Fire.gameObject.activeInHierarchy) {
				VirtualJoystick_Fire.gameObject.SetActive (true);
			}
		}

		// Outside the Windows editor, input comes from the on-screen panel; in the editor,
		// keyboard axes drive it. Vertical feeds gas and, negated, brake, so holding down gives
		// gas -1 and brake 1. Fire follows the press and release of E.
		if (Application.platform != RuntimePlatform.WindowsEditor) {
			control_car ();
		} else {
			gasInput = Input.GetAxis ("Vertical");
			brakeInput = -Input.GetAxis ("Vertical");
			steerInput = Input.GetAxis ("Horizontal");
			if (Input.GetKeyDown (KeyCode.E)) {
				fireInput = 1f;
			}
			if (Input.GetKeyUp (KeyCode.E)) {
				fireInput = 0f;
			}
		}
	}
	
	//##############################################################
	// —ита€ счЄт перед стартом
	//##############################################################
	IEnumerator timer_start ()
	{
		//отключаем надпись «нажмите, чтобы продолжить»
		text_click_to_continue.transform.parent.gameObject.SetActive (false);

		anim_panel_paused.Play ("panel_paused_border_off");
		text_countdown_start_race.gameObject.SetActive (true);
		text_countdown_start_race.text = "3"; 
		// WaitForSeconds uses scaled time, so the countdown holds while timeScale is 0.
		yield return new WaitForSeconds (1f);
		text_countdown_start_race.gameObject.SetActive (false);
		// The off/on pair sends OnDisable and OnEnable to the text object's components before each
		// new value.
		text_countdown_start_race.gameObject.SetActive (true);
		text_countdown_start_race.text = "2"; 
		yield return new WaitForSeconds (1f);
		text_countdown_start_race.gameObject.SetActive (false);
		text_countdown_start_race.gameObject.SetActive (true);
		text_countdown_start_race.text = "1"; 
		yield return new WaitForSeconds (1f);
		text_countdown_start_race.gameObject.SetActive (false);
		text_countdown_start_race.gameObject.SetActive (true);
		text_countdown_start_race.text = "GO!"; 
		yield return new WaitForSeconds (1f);
		
		//отключаем панель 
		panel_paused.SetActive (false);
		//скрываем информацию об условиях игры
		Text_info_condition_game.gameObject.SetActive (false);
		//включаем панель управлени€ машиной
		panel_control[0].transform.parent.gameObject.SetActive (true);
		//включаем радар
		radar.SetActive (true);
		//включаем аватарку игрока, отсор брони
		panel_info.SetActive (true);
		//выключаем обратный отсчёт
		text_countdown_start_race.gameObject.SetActive (false);

		//включаем отсор количества убитых и нужно убить врагов
		Text_point_number.transform.parent.gameObject.SetActive (true);
		//в режиме убить без времени включаетс€ отсор оставшегос€ до финала времени
		if (mode_game_id == 1) {
			// mode_game.timer_hit is set at GO: 30 seconds for mode 1, 300 for mode 3. Modes 5 to
			// 7 show the timer panel without setting it here.
			mode_game.timer_hit = 30f;//таймер хита - до конца сколько времени длитьс€ мод
			Text_timer_hit.transform.parent.gameObject.SetActive (true);
		}
		if (mode_game_id == 3) {
			mode_game.timer_hit = 300f;//таймер хита - до конца сколько времени длитьс€ мод
			Text_timer_hit.transform.parent.gameObject.SetActive (true);
		}
		//отсор времени от игрока к игроку
		if (mode_game_id > 4 & mode_game_id < 8) {
			Text_timer_hit.transform.parent.gameObject.SetActive (true);
		}
		//разрешаем управление машинами
		for (int i = 0; i < car_target.Length; i++) {
			car_target [i].GetComponent<RCCCarControllerV2> ().canControl = true;
		}
	}
	
	
	
	/// <summary>
	/// Reads mode_game_id, so Start must load it before calling this. Mode 9 keeps the goal title
	/// from message 10 set at the top.
	/// </summary>
	private void replase_text()
	{
		Text_goal_game.text = Localization.text_message[10]; // цели игры
		Text_no_weapon.text = Localization.text_message[11];// нет оружи€
		
		Text_button_continue.text = Localization.text_message[12]; // меню паузы
		Text_button_options.text = Localization.text_message[13];
		Text_button_quit.text = Localization.text_message[14];
		
		text_PLACE.text = Localization.text_message[15];
		text_PLAYER.text = Localization.text_message[16];

		if (mode_game_id < 3) {
			Text_goal_game.text = Localization.text_message[10]; 
			text_attainment.text = Localization.text_message[17];
		}
		if (mode_game_id > 2 && mode_game_id < 5) {
			Text_goal_game.text = Localization.text_message[18]; 
			text_attainment.text = Localization.text_message[18];
		}
		if (mode_game_id > 4 && mode_game_id < 8) {
			Text_goal_game.text = Localization.text_message[20]; 
			text_attainment.text = Localization.text_message[18];
		}

		if (mode_game_id == 8) {
			Text_goal_game.text = Localization.text_message[19]; 
			text_attainment.text = Localization.text_message[19];
		}
		if (mode_game_id == 9) {
			text_attainment.text = Localization.text_message[19];
		}
		
		text_finish_damage.text = Localization.text_message[21];
		Text_camera_setting.text = Localization.text_message[22];
		Text_camera_setting_dist.text = Localization.text_message[23];
		Text_camera_setting_height.text = Localization.text_message[24];
		Text_finish_setting_default.text = Localization.text_message[25];
		Text_finish_continue.text = Localization.text_message[12];

		// Modes 5 to 7 label the race timer with message 27, all others with 26.
		if (mode_game_id < 5 || mode_game_id > 7) {
			Text_time_race.text = Localization.text_message[26];
		} else {
			Text_time_race.text = Localization.text_message[27];
		}
	}
	
	//###############################################################
	// функции перегружаемые класс Mode_game
	//###############################################################
	public void show_text_info (int id_message)
	{
		//выключаем отсор
		text_info.gameObject.SetActive (false);
		//грузим отсор
		text_info.gameObject.SetActive (true);
		//устанавливаем цвет отсора, белый
		text_info.color = Color.white;
		//буфер дл€ текста который передал класс и находитс€ в ресурсах текста
		string text_buffer = string.Empty;
		//присваиваем текст
		text_buffer = Localization.text_message [id_message - 1];
		//смена текста на красный или желтый
		if (id_message == 5) {
			// id_message is 1-based: 1 reads text_message[0], and 0 would index -1. Message 5
			// shows yellow, 6 red, all others white.
			text_info.color = Color.yellow;
		}
		if (id_message == 6) {
			text_info.color = Color.red;
		}
		
		text_info.text = text_buffer;
	}
	
	//###############################################################
	// управлением автомобилем в трех режимах
	//###############################################################
	private void control_car ()
	{
		gasInput = VirtualJoystick_gas.button_Input;
		brakeInput = VirtualJoystick_Break.button_Input;
		fireInput = VirtualJoystick_Fire.button_Input;
		//поворот кнопками, значение между -1 и 1
		if (CarControl == TypeCarControl.Button) {
			// Right minus left gives -1..1; holding both cancels to 0.
			steerInput = VirtualJoystick_Right.button_Input - VirtualJoystick_Left.button_Input;
		}
		//угол поворота руля
		if (CarControl == TypeCarControl.SteeringWheel) {
			// The wheel value is negated, so its sign runs opposite to steerInput.
			steerInput = -VirtualJoystick_SteerInput.button_Input;
		}
		//угол от акселерометра
		if (CarControl == TypeCarControl.Accel) {
			Vector3 tilt = Vector3.zero;
			tilt.x = Input.acceleration.x;
			if (tilt.sqrMagnitude > 1f)
				tilt.Normalize ();
			// Only x is kept, so this check clamps x to -1..1 before the 1.6 gain: tilt 0.5 steers
			// 0.8, tilt 1.2 steers 1.6. Tilt steering can thus exceed the -1..1 range of the
			// button scheme.
			steerInput = tilt.x * 1.6f;
		}

	}
	//Ёто вызываетс€ при клике на экран счЄт
	public void click_to_continue ()
	{
		// The coroutine is started by name, so this string must match timer_start. The prompt is
		// hidden in the countdown's first step, which runs before this call returns.
		StartCoroutine ("timer_start");
	}

	//ПОЛ¬ндуставливаем коэфиц замедлени€ времени - pause
	public void paused_button (int id_button)
	{
		//'продолжить'
		if (id_button == 0) {
			// LoadInterstitialAd is called on every toggle, pausing or resuming, while no_ads is
			// 0.
			if (PlayerPrefs.GetInt ("no_ads") == 0) {
				ChartboostAd.Instance ().LoadInterstitialAd (true);
			}
			paused = (paused) ? false : true;
			radar.SetActive (!paused);

			Text_info_paused_panel.text = Localization.text_message [7];

			panel_control[0].transform.parent.gameObject.SetActive (!paused);
			panel_info.SetActive (!paused);
			panel_paused.SetActive (paused);
			button_paused.SetActive (paused);
			if (paused) {
				anim_panel_paused.Play ("panel_paused_border_on");
			}
		}
		//'опции в игре'
		if (id_button == 1) {
			paused_setting.SetActive (true);
			button_paused.SetActive (false);
		}

		//'выход в главное меню'
		if (id_button == 2) {
			if (PlayerPrefs.GetInt ("no_ads") == 0) {
				ChartboostAd.Instance ().ShowInterstitialAd ();
			}
			PlayerPrefs.SetInt ("with_game", 1);
			Application.LoadLevel ("menu");
			Time.timeScale = 1;
			// Clearing paused makes the closing line set timeScale back to 1.
			paused = false;
		}
		//в опци€х персонализаци€ камеры кнопка 'назад'
		if (id_button == 3) {
			paused_setting.SetActive (false);
			button_paused.SetActive (true);
			
			//сохран€ем личные настройки камеры пользовател€
			PlayerPrefs.SetFloat ("camera_setting_dist", Slider_dist.value);
			PlayerPrefs.SetFloat ("camera_setting_height", Slider_height.value);
			
			GetComponent<RCCCarCamera>().distance = 5 + Slider_dist.value;
			GetComponent<RCCCarCamera>().height = 2 + Slider_height.value;
		}
		//в опци€х персонализаци€ камеры кнопка 'по умолчанию'
		if (id_button == 4) {
			Slider_dist.value = 0.5f;
			Slider_height.value = 0.25f;
			PlayerPrefs.SetFloat ("camera_setting_dist", 0.5f);
			PlayerPrefs.SetFloat ("camera_setting_height", 0.25f);

			GetComponent<RCCCarCamera>().distance = 5 + Slider_dist.value;
			GetComponent<RCCCarCamera>().height = 2 + Slider_height.value;
		}
		// Runs for every button, so the options and camera buttons also reapply the current pause
		// state.
		Time.timeScale = (paused) ? 0 : 1;
	}
	
	
	
	//ѕќ—Ћ≈ ‘»Ќ»Ў ”—“јјЋ»¬ј≈ћ ѕјЌ≈Ћ№
	public void finish_race ()
	{
		//останавливаем врем€
		Time.timeScale = 0;
		//выключаем радар
		radar.SetActive (false);
		//выключаем контроллер
		panel_control[0].transform.parent.gameObject.SetActive (false);
		// Time stays at 0 after the finish until a paused_button call sets it again.
		panel_info.SetActive (false);
		//включаем панель паузы
		panel_paused.SetActive (true);
		//отключаем кнопку настроек
		button_paused.SetActive (false);
		//выводим панель награды на экран
		finish_info.SetActive (true);
		Text_info_paused_panel.text = Localization.text_message [8];
		anim_panel_paused.Play ("panel_paused_border_on");
	}

}
