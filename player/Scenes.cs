// The scenes and prefabs, built in code in place of Unity's scene and prefab files: what the scripts
// need in shape and value. Unity's serializer would fill the inspector fields; Fill gives every
// reference left unset a blank placeholder. No art.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Each entry is a builder that Engine.Load runs with its building flag set, so no script built
    /// here gets Awake or OnEnable until the builder returns and Load wakes every live object. A
    /// name missing from this table makes Load throw when it indexes Scenes. The three tracks share
    /// one builder and differ only by the number passed.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes["menu"] = Menu;
        Engine.Scenes["track_1"] = () => Track(1);
        Engine.Scenes["track_2"] = () => Track(2);
        Engine.Scenes["track_3"] = () => Track(3);
    }

    /// <summary>
    /// The parent is attached with worldPositionStays false before the position is set, so the
    /// position is local to the parent: Go("x", p, position: (0, 2, 0)) sits 2 above p wherever p
    /// is. A null or destroyed parent leaves the object at the root. SetActive comes last, and
    /// during a scene build it only records the flag and wakes nothing.
    /// </summary>
    static GameObject Go(string name, GameObject parent = null, bool active = true, Vector3 position = default)
    {
        var go = new GameObject(name);
        if (parent) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = position;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each component gets a fresh GameObject of its own, named as given. A Text and an Animator
    /// share an object only when the second is added to it explicitly, as with text_player_money.
    /// </summary>
    static T Ui<T>(string name, GameObject parent, bool active = true) where T : Component => Go(name, parent, active).AddComponent<T>();

    /// <summary>
    /// Children are named by appending the index, so Many&lt;Text&gt;("text_color_car", 3, p) gives
    /// text_color_car0, text_color_car1 and text_color_car2. All are active under p, in the same
    /// order in the array and in p's child list.
    /// </summary>
    static T[] Many<T>(string name, int count, GameObject parent) where T : Component
    {
        var items = new T[count];
        for (int i = 0; i < count; i++) items[i] = Ui<T>(name + i, parent);
        return items;
    }

    // Unity's serializer: arrays and strings are never null, [Serializable] elements exist, and each
    // engine reference left unset gets a blank object named after the field, under a parent of its own.
    static void Fill(GameObject root, GameObject under = null)
    {
        // Inactive children are included, so panels built inactive are filled too. Only public
        // instance fields of MonoBehaviours are visited. Fill must run after the explicit
        // assignments, since it treats any unset value as missing.
        foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // A field marked HideInInspector still gets a non-null array and a non-null
                // string, but neither its array slots nor its reference get blanks.
                bool hidden = f.IsDefined(typeof(HideInInspector));
                object v = f.GetValue(c);
                // An existing array keeps its length and only its null slots are filled, each
                // blank named after the field plus the slot index: an unset slot 2 of point_cam
                // becomes point_cam2. A null array becomes an empty one and so gets no blanks. For
                // a plain reference field, a destroyed engine object counts as unset, just like
                // null.
                if (f.FieldType.IsArray)
                {
                    var arr = (Array)v ?? Array.CreateInstance(f.FieldType.GetElementType(), 0);
                    for (int i = 0; i < arr.Length; i++)
                        if (!hidden && arr.GetValue(i) == null) arr.SetValue(Blank(f.FieldType.GetElementType(), f.Name + i, under), i);
                    f.SetValue(c, arr);
                }
                else if (f.FieldType == typeof(string)) { if (v == null) f.SetValue(c, ""); }
                else if (!hidden && (v == null || v is UnityEngine.Object o && !o)) f.SetValue(c, Blank(f.FieldType, f.Name, under));
            }
        }
    }

    /// <summary>
    /// Checks run in order. A [Serializable] class from outside the engine assembly is built with
    /// its parameterless constructor. Any other type from outside it, and any abstract engine type,
    /// yields null, which leaves the field null. GameObject and component types get a new object
    /// named after the field, under its own object named field + "_parent", placed under `under` or
    /// at the root. A Transform field takes that object's own transform instead of adding a second
    /// one. Other engine objects, such as materials, are constructed and named.
    /// </summary>
    static object Blank(Type t, string name, GameObject under)
    {
        if (t.IsDefined(typeof(SerializableAttribute)) && t.IsClass && t.Assembly != typeof(GameObject).Assembly) return Activator.CreateInstance(t);
        if (t.Assembly != typeof(GameObject).Assembly || t.IsAbstract) return null;
        if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
        {
            var go = Go(name, Go(name + "_parent", under));
            return t == typeof(GameObject) ? go : t == typeof(Transform) ? go.transform : (object)go.AddComponent(t);
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(t)) { var o = (UnityEngine.Object)Activator.CreateInstance(t); o.name = name; return o; }
        return null;
    }

    /// <summary>
    /// Tagged MainCamera, the tag Unity's Camera.main looks objects up by. Both scene builders put
    /// their main scripts on this object.
    /// </summary>
    static GameObject MainCamera()
    {
        var cam = Go("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        return cam;
    }

    // Car N's body material: one asset, painted in the garage and driven in the race.
    static readonly Material[] bodies = new Material[5];
    /// <summary>
    /// The array is static, so the material made on first request survives Engine.Load: garage car
    /// 2 and race car 2 hold the same Material object, and a colour set on it in the menu scene is
    /// still there on a track. Its five slots match the five rows of cars, and an index above 4
    /// throws.
    /// </summary>
    static Material Body(int i) => bodies[i] ?? (bodies[i] = new Material { name = "body_car_" + i, color = Color.red });

    // Shop cars: price (rating points), armor, top speed, acceleration.
    static readonly int[,] cars = { { 0, 10, 180, 3000 }, { 150, 15, 200, 3800 }, { 400, 20, 230, 4600 }, { 900, 30, 260, 5400 }, { 2000, 40, 300, 6000 } };

    /// <summary>
    /// Builds the garage. The menu, AngarCamera and Localization scripts sit on the main camera,
    /// five cars wait inactive on the platform, and most UI panels are root objects built inactive.
    /// Explicit fields are set first, and Fill runs last over the listed roots.
    /// </summary>
    static void Menu()
    {
        var cam = MainCamera();
        Go("menu_audio", cam).AddComponent<AudioSource>();
        cam.AddComponent<Localization>();
        var m = cam.AddComponent<menu>();
        var angar = cam.AddComponent<AngarCamera>();
        // The platform is a root 8 units along z from the camera. The garage cars are its
        // children, so moving or turning it moves them all.
        angar.platform = Go("platform", position: new Vector3(0, 0, 8));
        // Camera points in order menu, car and tuning. The car point is 2 along z; the tuning
        // point is 2 to the side and 4 along z, both short of the platform at z 8.
        m.point_cam = new[] { Go("point_cam_menu", position: new Vector3(0, 2, 0)).transform,
            Go("point_cam_car", position: new Vector3(0, 2, 2)).transform, Go("point_cam_tuning", position: new Vector3(2, 2, 4)).transform };
        // One garage car per row of cars, five in all. Index i here matches ID_Car i on a track,
        // where Car(i) reads the same row.
        m.car_player = new GameObject[cars.GetLength(0)];
        for (int i = 0; i < m.car_player.Length; i++)
        {
            // Built inactive, so menu_car_setting gets no Awake at scene load; it wakes the first
            // time something activates this car.
            var car = Go("car_" + i, angar.platform, false);
            var s = car.AddComponent<menu_car_setting>();
            // Row i is copied column by column: car 3 gets price 900, armor 30, max_speed 260 and
            // acceleration 5400.
            s.price_car = cars[i, 0]; s.armor = cars[i, 1]; s.max_speed = cars[i, 2]; s.acceleration = cars[i, 3];
            s.gun_rocket = Go("gun_rocket", car, false);
            s.mini_gun = Go("mini_gun", car, false);
            s.material_car_body = Body(i);
            m.car_player[i] = car;
        }
        m.car_color_material = new[] { Color.white, Color.red, Color.green, new Color(0, 0, 1), Color.yellow, Color.gray, new Color(0, 0, 0), new Color(1, 0.5f, 0) };
        // One map sprite per track, in track order, named after the scene names track_1 to track_3
        // that Register sets.
        m.sprite_map = new[] { new Sprite { name = "map_track_1" }, new Sprite { name = "map_track_2" }, new Sprite { name = "map_track_3" } };

        var hud = Go("hud");
        m.text_player_money = Ui<Text>("text_player_money", hud);
        // The animators sit on the same objects as the money and rating texts, so each one drives
        // the object of its own text.
        m.anim_text_player_money = m.text_player_money.gameObject.AddComponent<Animator>();
        m.text_player_points_rating = Ui<Text>("text_player_points_rating", hud);
        m.anim_text_player_rating = m.text_player_points_rating.gameObject.AddComponent<Animator>();
        m.text_name_player = Ui<Text>("text_name_player", hud);

        // The name panel starts inactive, and so does its OK button. The input field and its text
        // are active but stay hidden with the panel.
        m.Panel_enter_name_player = Go("Panel_enter_name_player", active: false);
        m.InputField_name_player = Ui<InputField>("InputField_name_player", m.Panel_enter_name_player);
        m.text_InputField_name_player = Ui<Text>("text_InputField_name_player", m.Panel_enter_name_player);
        m.Button_name_player_ok = Go("Button_name_player_ok", m.Panel_enter_name_player, false);

        m.button_pred_menu = Go("button_pred_menu");
        m.text_button_pred_menu = Many<Text>("text_button_pred_menu", 4, m.button_pred_menu);

        m.panel_options = Go("panel_options", active: false);
        m.text_button_options = Many<Text>("text_button_options", 5, m.panel_options);
        m.panel_setting = new GameObject[4];
        for (int i = 0; i < 4; i++) m.panel_setting[i] = Go("panel_setting" + i, m.panel_options, false);
        m.text_panel_game_setting = Many<Text>("text_panel_game_setting", 29, m.panel_options);
        m.Dropdown_language = Ui<Dropdown>("Dropdown_language", m.panel_options);
        m.Slider_sound = Ui<Slider>("Slider_sound", m.panel_options);
        m.Text_volume = Ui<Text>("Text_volume", m.panel_options);

        m.interface_select_car = Go("interface_select_car", active: false);
        var sel = m.interface_select_car;
        m.button_car_next = Go("button_car_next", sel);
        m.button_car_back = Go("button_car_back", sel);
        m.Button_buy_car = Go("Button_buy_car", sel, false);
        m.text_buy_car = Ui<Text>("text_buy_car", m.Button_buy_car);
        m.Button_select_rocket = Go("Button_select_rocket", sel);
        m.Button_select_rocket.AddComponent<Image>();
        m.Button_select_mini_gun = Go("Button_select_mini_gun", sel);
        m.Button_select_mini_gun.AddComponent<Image>();
        m.text_button_select_car = Many<Text>("text_button_select_car", 6, sel);
        // Text 1 of the car-selection texts is moved under a button_continue object. The array
        // entry stays at index 1, while the text now follows that button's active state.
        m.text_button_select_car[1].transform.SetParent(Go("button_continue", sel).transform, false);
        m.text_tuning = Ui<Text>("text_tuning", Go("button_tuning", sel));
        m.text_color = Ui<Text>("text_color", Go("button_color", sel));
        m.Image_max_speed_fill = Ui<Image>("Image_max_speed_fill", sel);
        m.Image_acceleration_fill = Ui<Image>("Image_acceleration_fill", sel);
        m.Image_damage_fill = Ui<Image>("Image_damage_fill", sel);
        m.Image_armor_fill = Ui<Image>("Image_armor_fill", sel);
        m.panel_tuning = Go("panel_tuning", sel, false);
        m.text_select_car_upgrades = Many<Text>("text_select_car_upgrades", 9, m.panel_tuning);
        m.text_tuning_up = Many<Text>("text_tuning_up", 8, m.panel_tuning);
        m.text_tuning_back = Ui<Text>("text_tuning_back", m.panel_tuning);
        m.panel_color = Go("panel_color", sel, false);
        m.text_color_car = Many<Text>("text_color_car", 3, m.panel_color);
        m.panel_buy = Go("panel_buy", active: false);
        // Likewise, text 3 of the main-menu buttons now lives in panel_buy, so it hides with that
        // inactive panel and no longer with button_pred_menu.
        m.text_button_pred_menu[3].transform.SetParent(m.panel_buy.transform, false);
        m.text_price_info_ok = Ui<Text>("text_price_info_ok", m.panel_buy);
        m.text_price_info_close = Ui<Text>("text_price_info_close", m.panel_buy);

        m.panel_select_mode = Go("panel_select_mode", active: false);
        var ps = m.panel_select_mode;
        m.button_mode = Go("button_mode", ps);
        m.text_mode_name = Many<Text>("text_mode_name", 7, ps);
        m.panel_mode_game = Go("panel_mode_game", ps, false);
        m.panel_mode_game_number = new GameObject[4];
        for (int i = 0; i < 4; i++) m.panel_mode_game_number[i] = Go("panel_mode_game_number" + i, m.panel_mode_game, false);
        // Per-mode setting texts go into the numbered panels in the order derby, trick, bomb,
        // race, with 3, 2, 3 and 2 texts.
        m.text_setting_mode_derby = Many<Text>("text_setting_mode_derby", 3, m.panel_mode_game_number[0]);
        m.text_setting_mode_trick = Many<Text>("text_setting_mode_trick", 2, m.panel_mode_game_number[1]);
        m.text_setting_mode_bomb = Many<Text>("text_setting_mode_bomb", 3, m.panel_mode_game_number[2]);
        m.text_setting_mode_race = Many<Text>("text_setting_mode_race", 2, m.panel_mode_game_number[3]);
        // Fields are set by name through reflection. Each name must be a public field of menu, or
        // GetField returns null and the build throws a NullReferenceException.
        foreach (var n in new[] { "Text_game_goal", "Text_game_goal_info", "Text_level_game_mode", "Text_number_win" })
            typeof(menu).GetField(n).SetValue(m, Ui<Text>(n, m.panel_mode_game));
        m.Text_select_mode_continue = Ui<Text>("Text_select_mode_continue", Go("button_start_race", m.panel_mode_game));
        m.Image_map = Ui<Image>("Image_map", m.panel_mode_game);

        m.Panel_shop = Go("Panel_shop", active: false);
        m.Text_Restore_purchases = Ui<Text>("Text_Restore_purchases", m.Panel_shop);
        // Billing sits on its own active root, with only its restore button placed inside the shop
        // panel, so that button hides with the panel.
        Go("billing").AddComponent<Billing>().button_restores = Go("button_restores", m.Panel_shop);

        var rate = Go("rate_us").AddComponent<RateUs>();
        rate.PanelRateUs = Go("PanelRateUs", active: false);
        // Same reflection pattern as above: each name must be a public field of RateUs.
        foreach (var n in new[] { "TextRateUs", "Text_please_rate_us", "Text_thank_you", "Text_ok", "Text_close" })
            typeof(RateUs).GetField(n).SetValue(rate, Ui<Text>(n, rate.PanelRateUs));
        rate.Image_star_fill = Ui<Image>("Image_star_fill", rate.PanelRateUs);
        Go("social").AddComponent<SocialNetwork>();
        Go("baner").AddComponent<add_baner>().baner_1 = Go("baner_1", active: false);

        // Only these roots and their children are filled, with blanks placed at the scene root
        // since no parent is given. The camera root also covers its menu_audio child.
        foreach (var go in new[] { cam, hud, m.Panel_enter_name_player, m.button_pred_menu, m.panel_options, sel, m.panel_buy, ps, m.Panel_shop, rate.gameObject })
            Fill(go);
    }

    /// <summary>
    /// Builds a track scene. Track 1 gets no track points, tracks 2 and 3 get a ring of eight,
    /// track 2 adds humps and track 3 adds checkpoints. Every track puts UI_elements, mode_game,
    /// the car camera and Localization on the main camera and registers the prefabs first.
    /// </summary>
    static void Track(int number)
    {
        var cam = MainCamera();
        var ui = cam.AddComponent<UI_elements>();
        var mg = cam.AddComponent<mode_game>();
        cam.AddComponent<RCCCarCamera>();
        cam.AddComponent<Localization>();
        // Runs on each track load before anything uses the prefabs. Engine.Asset takes them out of
        // the scene list, so they are never woken and Engine.Load's cleanup does not touch them.
        Prefabs();

        // Spawn points: a ring facing its centre for the arena, a grid at the start line for the loops.
        ui.point_spawn_car = Go("point_spawn_car");
        for (int i = 0; i < 5; i++)
        {
            var p = Go("spawn" + i, ui.point_spawn_car);
            // The loop tracks line the five up across x = 150, the circle's point at angle 0: x =
            // 138, 144, 150, 156 and 162 at z = -8. They are left unrotated, facing +z, which is
            // tangent to the circle there.
            if (number == 1)
            {
                // Points are 72 degrees apart. i = 0 sits at (0, 0, -25) with yaw 0, facing +z
                // toward the centre. Each later point is that one turned by its angle about y,
                // with the same yaw, so all five face the origin from 25 units away.
                float a = i * 72f;
                p.transform.position = Quaternion.Euler(0, a, 0) * new Vector3(0, 0, -25);
                p.transform.rotation = Quaternion.Euler(0, a, 0);
            }
            else p.transform.position = new Vector3(150 - 12 + 6 * i, 0, -8);
        }
        ui.point_track_trick = Go("point_track_trick");
        ui.ChekPoint = Go("ChekPoint");
        // Eight track points every 45 degrees on a circle of radius 150 round the origin: k = 0 at
        // (150, 0, 0), k = 2 at about (0, 0, 150). On track 1 both parents stay empty.
        if (number > 1)
            for (int k = 0; k < 8; k++)
            {
                float a = k * 45f * Mathf.Deg2Rad;
                var at = new Vector3(150 * (float)Math.Cos(a), 0, 150 * (float)Math.Sin(a));
                Go("point" + k, ui.point_track_trick, position: at);
                // Track 3 only: the even points double as checkpoints chek0 to chek3 at 0, 90, 180
                // and 270 degrees, since k / 2 is integer division.
                if (number == 3 && k % 2 == 0) Go("chek" + k / 2, ui.ChekPoint, position: at);
            }
        // Humps to jump from on the trick track: static spheres mostly under the floor push a car up
        // and off. In a line straight ahead of the player's spawn: a small one, a large one for a
        // long jump with a landing bonus, and a small one just after it for a combo.
        if (number == 2)
            foreach (var (at, radius) in new[] { (new Vector3(138, -17.5f, 60), 20f), (new Vector3(138, -35f, 260), 40f), (new Vector3(138, -17.5f, 345), 20f) })
                Go("hump", position: at).AddComponent<SphereCollider>().radius = radius;
        // Race cars are built as assets, so car_player_all holds templates outside the scene,
        // which must be instantiated to drive. Car i takes its speed and acceleration from row i
        // of cars.
        ui.car_player_all = new GameObject[5];
        for (int i = 0; i < 5; i++) ui.car_player_all[i] = Car(i);

        var controls = Go("controls");
        ui.panel_control = new GameObject[3];
        // Three control schemes: buttons with left and right, buttons with a steering wheel, and
        // buttons alone.
        var schemes = new[] { new[] { "Gas", "Break", "Fire", "Left", "Right" }, new[] { "Gas", "Break", "Fire", "SteeringWheel" }, new[] { "Gas", "Break", "Fire" } };
        for (int s = 0; s < 3; s++)
        {
            ui.panel_control[s] = Go("panel_control" + s, controls, false);
            foreach (var role in schemes[s])
            {
                // Object names follow the role, except that Break is named brake and SteeringWheel
                // is named steering_wheel; the rest are lowercased, so Gas gives gas.
                var j = Ui<VirtualJoystick>(role == "Break" ? "brake" : role == "SteeringWheel" ? "steering_wheel" : role.ToLower(), ui.panel_control[s]);
                // The role string must match a TypeCarControl member exactly, or Enum.Parse throws
                // during the build.
                j.CarControl = (VirtualJoystick.TypeCarControl)Enum.Parse(typeof(VirtualJoystick.TypeCarControl), role);
                // The panel is at the origin, so this world position is also the wheel's local
                // offset.
                if (role == "SteeringWheel") j.transform.position = new Vector3(250, 200, 0);
            }
        }

        ui.panel_paused = Go("panel_paused");
        ui.anim_panel_paused = ui.panel_paused.AddComponent<Animator>();
        ui.text_click_to_continue = Ui<Text>("text_click_to_continue", Go("click_to_continue", ui.panel_paused));
        ui.text_countdown_start_race = Ui<Text>("text_countdown_start_race", ui.panel_paused, false);
        ui.finish_info = Go("finish_info", ui.panel_paused, false);
        ui.obj_PLAYER = Go("obj_PLAYER", ui.finish_info);
        ui.obj_DAMAGE = Go("obj_DAMAGE", ui.finish_info);
        // Five player texts and five damage texts, reached only through the hierarchy under
        // obj_PLAYER and obj_DAMAGE, since no field holds them.
        Many<Text>("player", 5, ui.obj_PLAYER);
        Many<Text>("damage", 5, ui.obj_DAMAGE);
        foreach (var n in new[] { "Text_points", "text_reward_rating", "text_reward_money", "text_PLACE", "text_PLAYER", "text_attainment", "text_finish_damage", "text_player_number_finish", "Text_finish_continue" })
            typeof(UI_elements).GetField(n).SetValue(ui, Ui<Text>(n, ui.finish_info));
        ui.button_paused = Go("button_paused", ui.panel_paused, false);
        // The three names starting with Text_button go under button_paused; the other three go
        // under panel_paused itself.
        foreach (var n in new[] { "Text_info_paused_panel", "Text_info_condition_game", "Text_goal_game", "Text_button_continue", "Text_button_options", "Text_button_quit" })
            typeof(UI_elements).GetField(n).SetValue(ui, Ui<Text>(n, n.StartsWith("Text_button") ? ui.button_paused : ui.panel_paused));
        ui.paused_setting = Go("paused_setting", ui.panel_paused, false);
        foreach (var n in new[] { "Text_camera_setting", "Text_camera_setting_dist", "Text_camera_setting_height", "Text_finish_setting_default" })
            typeof(UI_elements).GetField(n).SetValue(ui, Ui<Text>(n, ui.paused_setting));
        ui.Slider_dist = Ui<Slider>("Slider_dist", ui.paused_setting);
        ui.Slider_height = Ui<Slider>("Slider_height", ui.paused_setting);

        ui.panel_info = Go("panel_info");
        // These texts sit inside inactive holders, so they show only once point_number or
        // timer_hit is activated. Text_time_race goes into timer_hit too, through the parent of
        // Text_timer_hit.
        ui.Text_point_number = Ui<Text>("Text_point_number", Go("point_number", ui.panel_info, false));
        ui.Text_timer_hit = Ui<Text>("Text_timer_hit", Go("timer_hit", ui.panel_info, false));
        ui.Text_time_race = Ui<Text>("Text_time_race", ui.Text_timer_hit.transform.parent.gameObject);
        ui.auto_fire_toggle = Ui<Toggle>("auto_fire_toggle", ui.panel_info);
        ui.Image_HP_car = Ui<Image>("Image_HP_car", ui.panel_info);
        ui.icon_rocket_fill = Ui<Image>("icon_rocket_fill", Go("icon_rocket", ui.panel_info));
        ui.icon_bullet_fill = Ui<Image>("icon_bullet_fill", ui.panel_info);
        mg.Text_name_players = new Text[5];
        for (int i = 0; i < 5; i++)
        {
            mg.Text_name_players[i] = Ui<Text>("name_player" + i, ui.panel_info);
            // Each name text gets a child, points_player0 to points_player4, found only through
            // the hierarchy.
            Ui<Text>("points_player" + i, mg.Text_name_players[i].gameObject);
        }
        // Built as inactive roots with no parent, so these texts wake only when activated.
        foreach (var n in new[] { "Text_loss_HP", "Text_RESP", "Text_no_weapon", "Text_hint_bomb_transfer", "text_info", "Text_damage_player", "Text_tricks_info", "Text_tricks_numbers" })
            typeof(UI_elements).GetField(n).SetValue(ui, Ui<Text>(n, null, false));
        ui.Image_polosa_time_trick_fill = Ui<Image>("Image_polosa_time_trick_fill", null, false);
        ui.image_aim = Go("image_aim", active: false);
        ui.image_aim.AddComponent<RectTransform>();
        ui.Directional_light = Ui<Light>("Directional_light", null);

        var radarGo = Go("radar");
        var r = radarGo.AddComponent<radar>();
        Go("radarBG", radarGo);
        Go("RadarCamera", radarGo).AddComponent<Camera>();
        Go("helpTransform", radarGo);
        // The arrow templates become assets, out of the scene, and the SpriteRenderer added
        // afterwards belongs to the template.
        r.pref_arrow = Engine.Asset(Go("arrow"));
        r.pref_arrow.AddComponent<SpriteRenderer>();
        r.pref_arrow_border = Engine.Asset(Go("arrow_border"));
        r.pref_arrow_border.AddComponent<SpriteRenderer>();
        ui.radar = radarGo;

        Ui<FPSDisplay>("fps", null).textFPS = Ui<Text>("textFPS", null);
        // Fill covers only the camera's scripts and the radar, with blanks at the scene root. The
        // car and prefab assets were filled when they were built.
        Fill(cam);
        Fill(radarGo);
    }

    /// <summary>
    /// Builds race car id and returns it as an asset: physics on the root, wheels and wheel
    /// colliders as child groups, weaponry, a floating HP bar, AI and trick scripts, and then Fill
    /// and Asset in that order.
    /// </summary>
    static GameObject Car(int id)
    {
        var car = Go("car_" + id);
        car.tag = "car";
        car.AddComponent<Rigidbody>().mass = 1500;
        car.AddComponent<SphereCollider>().radius = 2.5f;
        car.AddComponent<AudioSource>();
        var rcc = car.AddComponent<RCCCarControllerV2>();
        rcc.ID_Car = id;
        rcc.maxspeed = cars[id, 2];
        rcc.acceleration = cars[id, 3];
        var wheels = Go("wheels", car);
        var colliders = Go("wheel_colliders", car);
        for (int k = 0; k < 4; k++)
        {
            // k = 0 to 3 gives front left (-1, 0.4, 1.5), front right (1, 0.4, 1.5), rear left
            // (-1, 0.4, -1.5) and rear right (1, 0.4, -1.5), taking +z as forward. Each wheel
            // pivot gets a wheel_mesh child.
            var at = new Vector3(k % 2 == 0 ? -1 : 1, 0.4f, k < 2 ? 1.5f : -1.5f);
            Go("wheel_mesh", Go("wheel" + k, wheels, position: at));
            Go("wheel_collider" + k, colliders, position: at);
        }
        // Children keep creation order, so child 0 is the front-left wheel and its collider. The
        // other wheel fields are left to Fill's blanks.
        rcc.FrontLeftWheelTransform = wheels.transform.GetChild(0);
        rcc.FrontLeftWheelCollider = colliders.transform.GetChild(0);

        var w = car.AddComponent<weaponry>();
        w.Car_HP = 100;
        w.gun_rocket = Go("gun_rocket", car, false, new Vector3(0, 1, 0));
        w.gun_bullet = Go("gun_bullet", car, false, new Vector3(0, 1, 0));
        // The guns' models are turned a quarter: their spawn points face forward at a local yaw of 90.
        w.gun_rocket.transform.localRotation = w.gun_bullet.transform.localRotation = Quaternion.Euler(0, -90, 0);
        w.point_spawn_rocket = Go("point_spawn_rocket", w.gun_rocket, position: new Vector3(0, 0, 0)).transform;
        w.point_spawn_bullet = Go("point_spawn_bullet", w.gun_bullet, position: new Vector3(0, 0, 0)).transform;
        // The gun's yaw of -90 and the point's +90 cancel, so both spawn points face the car's
        // forward, tilted 0.3 degrees about x.
        w.point_spawn_rocket.localEulerAngles = w.point_spawn_bullet.localEulerAngles = new Vector3(0.3f, 90f, 0f);
        w.RIFLE_fire = Go("RIFLE_fire", w.gun_bullet, false);
        w.Explosion = Go("Explosion", car, false);
        w.Smoke = Go("Smoke", car, false);
        w.point_bomb = Go("point_bomb", car, position: new Vector3(0, 2, 0));
        var body = Go("body", car).AddComponent<MeshRenderer>();
        // The body uses the shared Body(id) material, the same object the garage paints.
        body.materials = new[] { Body(id) };
        w.car_body_renderer = body;

        var bar = Go("hp_bar", car, position: new Vector3(0, 3, 0));
        bar.AddComponent<Canvas>();
        var look = bar.AddComponent<Look_at>();
        look.Pos_target = car;
        look.Height_offset = 3;
        // One Image serves both scripts: weaponry and Look_at hold the same hp_fill.
        look.Image_fill_HP = w.Image_fill_HP = Ui<Image>("hp_fill", bar);
        look.Image_border = Ui<Image>("hp_border", bar);

        var ai = car.AddComponent<AI_car>();
        ai.sensorRayAngle = 30;
        ai.sensorLength = 15;
        car.AddComponent<VehicleDamage>();
        car.AddComponent<Show_tricks>();
        // Blanks go under the car itself, so Asset below also takes them out of the scene, and
        // Instantiate copies them with the car, remapped to the copy. Fill must come before Asset
        // for that.
        Fill(car, car);
        return Engine.Asset(car);
    }

    /// <summary>
    /// Builds the templates that scripts load from Resources by path. Each is made an asset before
    /// it is registered, so none of them runs in the scene.
    /// </summary>
    static void Prefabs()
    {
        var bomb = Go("bomb");
        bomb.AddComponent<bomb_arrow_look_at>().arrow = Go("arrow", bomb, position: new Vector3(0, 2, 0)).transform;
        Resources.Register("Prefabs/bomb", Engine.Asset(bomb));
        foreach (var n in new[] { "Sparkles", "Sparkles_glass" })
        {
            var sparkles = Go(n);
            // The sparkle templates set dest to false; hit_bullets keeps Dest_obj's own default.
            sparkles.AddComponent<Dest_obj>().dest = false;
            Resources.Register("Prefabs/" + n, Engine.Asset(sparkles));
        }
        var rocket = Go("rocket");
        rocket.AddComponent<AudioSource>();
        var rr = rocket.AddComponent<Rrojectile>();
        rr.rocket_mesh = Go("rocket_mesh", rocket);
        rr.Explosion = Go("Explosion", rocket, false);
        rr.trail = Go("trail", rocket);
        // As with cars, blanks are parented inside the rocket so they belong to the asset.
        Fill(rocket, rocket);
        Resources.Register("Prefabs/rocket", Engine.Asset(rocket));
        var trail = Go("trail");
        var ti = trail.AddComponent<TrailInstance>();
        ti.lr = trail.AddComponent<LineRenderer>();
        ti.lifeTime = new AnimationCurve();
        ti.currentColor = Color.white;
        // The trail fades from opaque white to white with alpha 0.
        ti.colorOnEnd = new Color(1, 1, 1, 0);
        Resources.Register("Prefabs/trail", Engine.Asset(trail));
        var hit = Go("hit_bullets");
        hit.AddComponent<Dest_obj>();
        Resources.Register("Prefabs/hit_bullets", Engine.Asset(hit));
        var wheel = Go("pref_wheel_sedan");
        wheel.AddComponent<Rigidbody>().mass = 20;
        Resources.Register("Prefabs/pref_wheel_sedan", Engine.Asset(wheel));
        // The AI cars' body material is a separate gray Material, not one of the five shared Body
        // materials.
        Resources.Register("Materials/body_car_material_AI", new Material { name = "body_car_material_AI", color = Color.gray });
    }
}
