// The main scene, as code that builds it: the tagged objects, the GUI that the scripts look up, the inspector values and the prefabs. Art is blank.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each call of build makes a fresh set of objects and points gui and prefabs at new roots, so the
/// helpers below only work after build has set those roots.
/// </summary>
public static class main_scene {
	/// <summary>
	/// Roots shared by the helpers. prefabs is set first in build and is the parent of every
	/// template that block, motor, piston, indicator, prefab_ui and the lightning's dust make. gui
	/// is set by build_gui, and ui starts every path from it.
	/// </summary>
	static Transform gui, prefabs;

	// id: English, Russian, Chinese; at each id that a script reads.
	static readonly string[][] words = {
		new[] { "1", "Create", "Создать", "创建" },
		new[] { "2", "Erasing", "Удаление", "清除模式" },
		new[] { "3", "Share", "Поделиться", "分享" },
		new[] { "4", "Do you need help?", "Нужна помощь?", "需要帮助吗？" },
		new[] { "5", "What's new:__control buttons of your own", "Что нового:__свои кнопки управления", "新内容：__自定义控制按钮" },
		new[] { "24", "Building", "Строительство", "建造模式" },
		new[] { "25", "Erase", "Убрать", "清除" },
		new[] { "26", "Zoom", "Приблизить", "缩放" },
		new[] { "27", "Back", "Назад", "返回" },
		new[] { "61", "Creator", "Создатель", "创建者" },
	};
	/// <summary>
	/// One row per part, in English, Russian and Chinese, with no id column. Row i names the part
	/// that build gives my_id i, from Wood block at 0 to Fan at 6.
	/// </summary>
	static readonly string[][] units = {
		new[] { "Wood block", "Деревянный блок", "木块" },
		new[] { "Wheel", "Колесо", "轮子" },
		new[] { "Piston", "Поршень", "活塞" },
		new[] { "Gold block", "Золотой блок", "金块" },
		new[] { "Funnel", "Воронка", "漏斗" },
		new[] { "Hinge", "Шарнир", "铰链" },
		new[] { "Fan", "Вентилятор", "风扇" },
	};

	public static void build(){
		// Made before any template because every template is parented to it, and switched off
		// before the first one is added.
		prefabs = new GameObject ("prefabs").transform;
		prefabs.gameObject.SetActive (false);

		// Columns 1 to 3 of words become the English, Russian and Chinese tables, indexed by text
		// id. Columns 0 to 2 of units give the part names in the same language order.
		localise local = tagged ("localize", "localize").AddComponent<localise> ();
		local.need_rus = true;
		local.English = language (1);
		local.Russian = language (2);
		local.Chinese = language (3);
		local.English_units = unit_names (0);
		local.Russian_units = unit_names (1);
		local.Chinese_units = unit_names (2);

		tagged ("billing", "billing").AddComponent<billing> ();

		// The player root gets three joints at x = -2, 0 and 2 (i from -1 to 1, times 2), all
		// unrotated.
		GameObject player = tagged ("root", "Player");
		player.AddComponent<Rigidbody> ();
		for (int i = -1; i <= 1; i++) {
			joint (player.transform, new Vector3 (i * 2f, 0, 0), Quaternion.identity);
		}
		ball (new Vector3 (0, 3, 0.5f));
		ball (new Vector3 (2, 3, 0.5f));

		// build_gui runs before the camera and the later objects get their scripts, so the GUI
		// those scripts look up already exists.
		build_gui ();

		GameObject orbit = tagged ("orbit", "orbit_cam");
		orbit_camera o_c = orbit.AddComponent<orbit_camera> ();
		o_c.dist = new Vector3 (0, 0, 10);
		o_c.angle = new Vector3 (-30, 0, 0);
		o_c.speed_rot = 3;
		orbit.AddComponent<screehoter> ();
		GameObject cam = tagged ("camera", "MainCamera");
		cam.transform.SetParent (orbit.transform);
		// The camera is a child of the orbit object, turned 180 degrees about y.
		cam.transform.localRotation = Quaternion.Euler (0, 180, 0);
		cam.AddComponent<Camera> ();
		cam.AddComponent<AudioSource> ();
		constructor c = cam.AddComponent<constructor> ();
		// This order gives the parts my_id 0 to 6, matching the rows of units. The categories come
		// out as wood 0, wheel 1, piston, hinge and fan 2, gold 3 and funnel 4.
		c.objs = new[] {
			block ("wood", 0, 0, 0, true),
			motor ("wheel", 1, true, false),
			piston (),
			block ("gold", 3, 3, 100, true),
			block ("funnel", 4, 4, 0, true),
			motor ("hinge", 5, false, false),
			motor ("fan", 6, false, true),
		};
		c.button_example = palette_button ();
		c.load_button = load_button_prefab ();
		c.config_button = config_button_prefab ();
		c.custom_button_prefab = custom_button_prefab ();
		c.erasing_ico = sprite ("erasing");
		c.building_ico = sprite ("building");
		c.erase_ico = sprite ("erase");
		c.build_ico = sprite ("build");
		c.start_sound = new AudioClip { name = "start" };

		fireb f = tagged ("firebase", "firebase").AddComponent<fireb> ();
		f.user_button = user_button_prefab ();
		f.tr_err = new Texture2D (1, 1);

		GameObject m = new GameObject ("music");
		m.AddComponent<AudioSource> ().volume = 0;
		m.AddComponent<music> ();
		GameObject s = new GameObject ("sounds");
		s.AddComponent<AudioSource> ();
		s.AddComponent<sounds> ().clips = new[] { new AudioClip { name = "click" } };
		new GameObject ("windmill").AddComponent<rotator> ().speed = new Vector3 (0, 90, 0);
		GameObject dust_cloud = new GameObject ("dust_cloud");
		dust_cloud.transform.position = new Vector3 (0, 0, -20);
		dust_cloud.AddComponent<time_destrucor> ().timer = 2;
		dust_cloud.AddComponent<Collider> ();
		time_destrucor lightning = new GameObject ("lightning").AddComponent<time_destrucor> ();
		lightning.molnia = true;
		// The lightning's dust is an empty object kept under the switched-off prefabs root.
		lightning.dust = thing ("dust", prefabs, Vector3.zero, Quaternion.identity);
	}

	/// <summary>
	/// Builds one language's table indexed by text id. Its 62 slots cover ids 0 to 61, the highest
	/// id in words, and each slot starts as "", so an id without a row reads empty. column must be
	/// 1 to 3, because column 0 holds the id. Example: column 2 with the row "24" puts
	/// "Строительство" in slot 24. A later row with the same id overwrites an earlier one, and an
	/// id of 62 or more throws.
	/// </summary>
	static string[] language (int column){
		string[] all = new string[62];
		for (int i = 0; i < all.Length; i++) {
			all [i] = "";
		}
		foreach (string[] w in words) {
			all [int.Parse (w [0])] = w [column];
		}
		return all;
	}

	/// <summary>
	/// Copies one column of units (0 English, 1 Russian, 2 Chinese) in row order, so slot i holds
	/// the name of the part with my_id i.
	/// </summary>
	static string[] unit_names (int column){
		string[] all = new string[units.Length];
		for (int i = 0; i < units.Length; i++) {
			all [i] = units [i] [column];
		}
		return all;
	}

	static GameObject tagged (string name, string tag){
		GameObject g = new GameObject (name);
		g.tag = tag;
		return g;
	}

	/// <summary>
	/// Parenting comes first: Unity's SetParent keeps the world position by default, so local
	/// values set before it would change when the parent is attached.
	/// </summary>
	static GameObject thing (string name, Transform parent, Vector3 position, Quaternion rotation){
		GameObject g = new GameObject (name);
		g.transform.SetParent (parent);
		g.transform.localPosition = position;
		g.transform.localRotation = rotation;
		return g;
	}

	/// <summary>
	/// Adds a collider with the given center, in the object's local space, and the given radius.
	/// </summary>
	static Collider collider (GameObject g, Vector3 center, float radius){
		Collider c = g.AddComponent<Collider> ();
		c.center = center;
		c.radius = radius;
		return c;
	}

	static Sprite sprite (string name){
		// Every sprite is a blank 1 by 1 texture with a centred pivot, so only its name tells one
		// from another.
		Sprite s = Sprite.Create (new Texture2D (1, 1), new Rect (0, 0, 1, 1), new Vector2 (0.5f, 0.5f));
		s.name = name;
		return s;
	}

	/// <summary>
	/// A joint is an empty child that holds only a collider, 0.25 in radius unless another is
	/// given. Its rotation sets which way it faces.
	/// </summary>
	static void joint (Transform parent, Vector3 position, Quaternion rotation, float radius = 0.25f){
		collider (thing ("joint", parent, position, rotation), Vector3.zero, radius);
	}

	static void ball (Vector3 position){
		GameObject b = tagged ("ball", "ball");
		b.transform.position = position;
		b.AddComponent<Rigidbody> ().isKinematic = true;
		b.AddComponent<Renderer> ();
		collider (b, Vector3.zero, 0.3f);
	}

	// A block fills the cell in front of the joint it is set on: its body overlaps a block on the same joint and none beside it.
	static GameObject block (string name, int category, int my_id, int cost, bool with_body){
		// Templates sit at the origin under prefabs.
		GameObject b = thing (name, prefabs, Vector3.zero, Quaternion.identity);
		menu_image m = b.AddComponent<menu_image> ();
		m.category_index = category;
		m.my_id = my_id;
		m.index = name;
		m.cost = cost;
		// Parts that cost 0 start bought. Of the parts built here, only the gold block, at 100,
		// starts unbought.
		m.bayed = cost == 0;
		m.img = sprite (name);
		b.AddComponent<Renderer> ();
		// Without a body the template gets neither this collider nor any joints. That is why motor
		// and piston add a collider of their own.
		if (with_body) {
			// The body is centred in the unit cell and spans z 0.05 to 0.95.
			collider (b, new Vector3 (0, 0, 0.5f), 0.45f);
			// There are four joints: front at z 1, then right, left and top. There is none on the
			// back or the bottom.
			joint (b.transform, new Vector3 (0, 0, 1), Quaternion.identity);
			joint (b.transform, new Vector3 (0.5f, 0, 0.5f), Quaternion.Euler (0, 90, 0));
			joint (b.transform, new Vector3 (-0.5f, 0, 0.5f), Quaternion.Euler (0, -90, 0));
			// Euler(-90, 0, 0) turns forward (0, 0, 1) into (0, 1, 0), so this joint faces up. In
			// the same way, ±90 about y turns the side joints to +x and -x.
			joint (b.transform, new Vector3 (0, 0.5f, 0.5f), Quaternion.Euler (-90, 0, 0));
		}
		GameObject p = thing (name + "_preview", prefabs, Vector3.zero, Quaternion.identity);
		p.AddComponent<Renderer> ();
		p.AddComponent<creator_tester> ();
		// The preview is a separate template with a creator_tester and a trigger collider of
		// radius 0.2, smaller than the body's 0.45. It is stored on the menu_image as prewiev.
		collider (p, new Vector3 (0, 0, 0.5f), 0.2f).isTrigger = true;
		m.prewiev = p;
		return b;
	}

	// A motor turns its owheel on a joint: a wheel with the forward and back controls, a hinge with left and right, a fan with up and down.
	static GameObject motor (string name, int my_id, bool is_wheel, bool is_fun){
		// Built as a block without a body, so the base has no collider or joints and costs 0. The
		// category is 1 for a wheel and 2 otherwise, which is the piston's category too.
		GameObject b = block (name, is_wheel ? 1 : 2, my_id, 0, false);
		conf_joint_rull r = b.AddComponent<conf_joint_rull> ();
		r.is_wheel = is_wheel;
		r.is_fun = is_fun;
		r.axies = Vector3.forward;
		// The owheel child is tagged wheel and carries the motor's only collider, sized like a
		// block body, and no joints.
		GameObject w = thing ("owheel", b.transform, Vector3.zero, Quaternion.identity);
		w.tag = "wheel";
		w.AddComponent<Renderer> ();
		collider (w, new Vector3 (0, 0, 0.5f), 0.45f);
		return b;
	}

	// A moved block: a base with its shtock standing on it.
	static GameObject piston (){
		// Also a block without a body. The body collider is added back here, but no joints, so the
		// piston's only joint is the one on the shtock.
		GameObject b = block ("piston", 2, 2, 0, false);
		collider (b, new Vector3 (0, 0, 0.5f), 0.45f);
		moved_obj m = b.AddComponent<moved_obj> ();
		m.rotation = true;
		m.keys.Add (new MovedKey { direction = 1, time = 1, value = 45 });
		GameObject s = thing ("shtock", b.transform, Vector3.zero, Quaternion.identity);
		s.AddComponent<Rigidbody> ().isKinematic = true;
		s.AddComponent<ConfigurableJoint> ();
		s.AddComponent<rb_awake> ();
		s.AddComponent<Renderer> ();
		// The shtock's collider is centred 0.7 up. Its single joint sits at y 1, faces up (the
		// Euler(-90, 0, 0) traced for blocks) and uses the smaller radius 0.15.
		collider (s, new Vector3 (0, 0.7f, 0.5f), 0.25f);
		joint (s.transform, new Vector3 (0, 1, 0.5f), Quaternion.Euler (-90, 0, 0), 0.15f);
		return b;
	}

	/// <summary>
	/// Walks a slash-separated path from gui. It reuses each child found by name, creates missing
	/// ones with a RectTransform, then sets the active state of the last object only; objects made
	/// on the way keep their state. So ui("constructor/true_bay_element/yes") after windows leaves
	/// true_bay_element hidden and shows only yes. A call on a window's own path with the default
	/// true would show that window again.
	/// </summary>
	static GameObject ui (string path, bool active = true){
		Transform t = gui;
		foreach (string part in path.Split ('/')) {
			Transform next = t.Find (part);
			if (next == null) {
				next = new GameObject (part, typeof (RectTransform)).transform;
				next.SetParent (t);
			}
			t = next;
		}
		t.gameObject.SetActive (active);
		return t.gameObject;
	}

	/// <summary>
	/// Adds a Text holding value to the object at path. With my_id of 0 or more it also adds a
	/// getmytext carrying that id.
	/// </summary>
	static Text text (string path, string value, int my_id = -1){
		Text t = ui (path).AddComponent<Text> ();
		t.text = value;
		if (my_id >= 0) {
			t.gameObject.AddComponent<getmytext> ().my_id = my_id;
		}
		return t;
	}

	/// <summary>
	/// Creates or finds each path and hides it, so every window starts closed, and children added
	/// under it later stay hidden with it.
	/// </summary>
	static void windows (params string[] names){
		foreach (string name in names) {
			ui (name, false);
		}
	}

	/// <summary>
	/// The windows are made first and hidden. The later calls only add children and components.
	/// Paths outside every window, such as constructor, recenter, fps and thank_you, stay shown.
	/// </summary>
	static void build_gui (){
		gui = new GameObject ("GUI", typeof (RectTransform)).transform;
		gui.gameObject.tag = "GUI";
		windows ("help_q", "recenter_help", "mes", "controls", "save_gui", "load_gui", "mech_load_error", "menu_window", "rate_q", "new_helps", "offer",
			"delete_all_q", "build_natif", "send_ban_natif", "sender_nick", "blocks_count_natif", "thanks", "wats_new", "config_mode",
			"users_mechs", "connect_error", "loading_splash", "aready_rate", "sended", "name_already",
			"constructor/true_bay_element", "constructor/no_money", "constructor/shop", "constructor/del_help", "constructor/destroy_all",
			"config_mode/chose_obj", "config_mode/config");
		// Apart from GUI itself, constructor is the only object here that gets a tag. It also gets
		// a click_tester.
		GameObject constructor_gui = ui ("constructor");
		constructor_gui.tag = "constructor";
		constructor_gui.AddComponent<click_tester> ();
		ui ("constructor/obj_img").AddComponent<Image> ();
		text ("constructor/build/Text", "Create", 1);
		ui ("constructor/build/Image").AddComponent<Image> ();
		text ("constructor/destroy/Text", "Erasing", 2);
		ui ("constructor/destroy/Image").AddComponent<Image> ();
		ui ("constructor/destroy").AddComponent<helper> ();
		ui ("constructor/elements").AddComponent<Animator> ();
		// Each category gets a ScrollRect and an empty buttons holder under it.
		foreach (string category in new[] { "woods", "metall", "moved", "decor", "marbles" }) {
			ui ("constructor/elements/" + category).AddComponent<ScrollRect> ();
			ui ("constructor/elements/" + category + "/buttons");
		}
		text ("constructor/money/Text", "0");
		// These buttons are bare objects: ui gives them only a path and an active state.
		foreach (string button in new[] { "play", "rot", "rot_ten", "cos_control", "cos_cancel", "cos_delete", "menu", "config", "true_bay_element/yes", "true_bay_element/no",
			"no_money/ok", "no_money/shop", "shop/gold_100", "shop/free_gold", "shop/close" }) {
			ui ("constructor/" + button);
		}
		foreach (string button in new[] { "help_q/yes", "help_q/no", "wats_new/close", "new_helps/close", "mes/ok", "delete_all_q/yes", "delete_all_q/no",
			"controls/rool", "controls/rool_back", "controls/left", "controls/right", "controls/fun_up", "controls/fun_down", "controls/fire",
			"controls/next_ball", "controls/reload", "save_gui/Panel/ok", "load_gui/cancel", "menu_window/save", "menu_window/load", "menu_window/users",
			"menu_window/mail", "menu_window/site", "menu_window/vk", "menu_window/rules", "menu_window/rate", "menu_window/quit", "menu_window/close",
			"rate_q/yes", "rate_q/no", "build_natif/ok", "build_natif/delete_all", "send_ban_natif/close", "send_ban_natif/remove", "sender_nick/Panel/send",
			"blocks_count_natif/close", "thanks/close", "config_mode/chose_obj/close", "config_mode/config/add", "config_mode/config/close",
			"users_mechs/sort_rating", "users_mechs/sort_date", "users_mechs/close", "connect_error/close", "aready_rate/close",
			"sended/close", "name_already/close", "mech_load_error/close" }) {
			ui (button);
		}
		text ("help_q/Text", "Do you need help?", 4);
		text ("wats_new/Text", "What's new", 5);
		// Ids 19 and 20 have no row in words, so these texts get "" from every language table.
		text ("new_helps/create", "", 19);
		text ("new_helps/erase", "", 20);
		text ("recenter/Text", "Zoom", 26);
		// This text gets only English and Russian strings.
		help_localise h_l = text ("recenter_help/Text", "").gameObject.AddComponent<help_localise> ();
		h_l.txt_en = "Click a part to look at it";
		h_l.txt_ru = "Нажмите на деталь, чтобы приблизить её";
		ocal_localisatorl o_l = text ("mes/Text", "").gameObject.AddComponent<ocal_localisatorl> ();
		o_l.en = "There are no saves yet";
		o_l.ru = "Сохранений пока нет";
		o_l.cn = "还没有存档";
		text ("menu_window/share/Text", "Share", 3);
		text ("offer/cost", "");
		ui ("save_gui/Panel/name").AddComponent<InputField> ();
		ui ("sender_nick/Panel/name").AddComponent<InputField> ();
		ui ("load_gui/scroll").AddComponent<ScrollRect> ();
		ui ("load_gui/scroll/buttons");
		ui ("users_mechs/left");
		ui ("users_mechs/right");
		ui ("users_mechs/scroll").AddComponent<ScrollRect> ();
		ui ("users_mechs/scroll/buttons");
		ui ("config_mode/config/timing").AddComponent<ScrollRect> ();
		ui ("config_mode/config/timing/buttons");
		text ("controls/money", "").gameObject.AddComponent<text_effect> ();
		text ("fps", "").gameObject.AddComponent<fps_counter> ();
		text ("thank_you", "Thank you for your support!").gameObject.AddComponent<thank_you> ();
	}

	/// <summary>
	/// UI templates are RectTransform objects under the switched-off prefabs root, not under gui.
	/// </summary>
	static GameObject prefab_ui (string name){
		GameObject g = new GameObject (name, typeof (RectTransform));
		g.transform.SetParent (prefabs);
		return g;
	}

	static Transform child (GameObject parent, string name){
		Transform t = new GameObject (name, typeof (RectTransform)).transform;
		t.SetParent (parent.transform);
		return t;
	}

	/// <summary>
	/// The lock starts hidden, with its cost Text inside it.
	/// </summary>
	static GameObject palette_button (){
		GameObject b = prefab_ui ("button_example");
		b.AddComponent<element_button> ();
		Transform l = child (b, "lock");
		l.gameObject.SetActive (false);
		child (l.gameObject, "cost").gameObject.AddComponent<Text> ();
		child (b, "Image").gameObject.AddComponent<Image> ();
		child (b, "Text").gameObject.AddComponent<Text> ();
		return b;
	}

	static GameObject load_button_prefab (){
		GameObject b = prefab_ui ("load_button");
		b.AddComponent<load_button> ();
		child (b, "Text").gameObject.AddComponent<Text> ();
		child (b, "Image").gameObject.AddComponent<Image> ();
		return b;
	}

	static GameObject user_button_prefab (){
		GameObject b = prefab_ui ("user_button");
		// Uses the same load_button script as the load template, switched to user_mechs. Of the
		// two rating buttons, only plus has rating_pluse set.
		b.AddComponent<load_button> ().user_mechs = true;
		foreach (string name in new[] { "name", "rait", "creator" }) {
			child (b, name).gameObject.AddComponent<Text> ();
		}
		child (child (b, "img").gameObject, "data").gameObject.AddComponent<Text> ();
		child (b, "Image").gameObject.AddComponent<Image> ();
		child (b, "plus").gameObject.AddComponent<rating_change> ().rating_pluse = true;
		child (b, "minus").gameObject.AddComponent<rating_change> ();
		return b;
	}

	static GameObject config_button_prefab (){
		GameObject b = prefab_ui ("config_button");
		child (b, "number").gameObject.AddComponent<Text> ();
		child (b, "time").gameObject.AddComponent<InputField> ();
		child (b, "value").gameObject.AddComponent<InputField> ();
		b.AddComponent<config_value> ();
		return b;
	}

	// A control button of the player's own, with the indicators that show each chosen part's direction.
	static GameObject custom_button_prefab (){
		// The icon list holds one blank sprite. The two indicators are objects under prefabs
		// rather than UI, and the four direction textures are blank 1 by 1 images told apart by
		// name.
		GameObject b = prefab_ui ("custom_button");
		child (b, "ico").gameObject.AddComponent<Image> ();
		custom_button c_b = b.AddComponent<custom_button> ();
		c_b.icos = new[] { sprite ("custom_ico") };
		c_b.rot_dir_ind = indicator ("rot_dir_ind");
		c_b.force_indic = indicator ("force_indic");
		c_b.forward_ind = new Texture2D (1, 1) { name = "forward_ind" };
		c_b.back_ind = new Texture2D (1, 1) { name = "back_ind" };
		c_b.force_ind_left = new Texture2D (1, 1) { name = "force_ind_left" };
		c_b.force_ind_right = new Texture2D (1, 1) { name = "force_ind_right" };
		return b;
	}

	/// <summary>
	/// An indicator is an object under prefabs with one child, ind, that carries the Renderer.
	/// </summary>
	static GameObject indicator (string name){
		GameObject i = thing (name, prefabs, Vector3.zero, Quaternion.identity);
		thing ("ind", i.transform, Vector3.zero, Quaternion.identity).AddComponent<Renderer> ();
		return i;
	}
}
