/*
 * Runs a part-by-part builder and the play mode that follows it, driven by one string field,
 * state, that acts as a mode switch. UI handlers check state before acting and then set it, while
 * Update turns a mouse click (in the editor) or a single touch into a raycast whose meaning
 * depends on the current mode. Other objects are found by tag and driven through SendMessage and
 * BroadcastMessage: the orbit camera, analytics, billing, firebase_manager, and every component
 * under the root object. Builds are stored as BinaryFormatter-serialised machine records in
 * persistentDataPath/saves1 and rebuilt by the Loading coroutine. The "temp" save is rewritten
 * each time play starts and is loaded again at launch.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class constructor : MonoBehaviour {

    /// <summary>
    /// Number of transforms captured by SaveCar, including the root itself and every joint; it
    /// sizes all the parallel arrays below.
    /// </summary>
    private int obj_count;
    /// <summary>
    /// Per-transform name, indexed like all_transforms; entries for objects named "joint" stay
    /// null, so Loading matches no prefab for them.
    /// </summary>
    public string[] object_tupe;
    /// <summary>
    /// Creator device id of each saved part, taken from its menu_image; null for transforms without
    /// one.
    /// </summary>
    public string[] device_ids;
    /// <summary>
    /// World-space position of each saved transform, indexed like object_tupe.
    /// </summary>
    private float[] obj_pos_x, obj_pos_y, obj_pos_z;
    /// <summary>
    /// World-space Euler angles in degrees, as returned by Transform.eulerAngles at save time.
    /// </summary>
    private float[] obj_rot_x, obj_rot_y, obj_rot_z;
    /// <summary>
    /// Motor record per saved transform; it is set only where a moved_obj is present and stays null
    /// elsewhere.
    /// </summary>
    private Motor[] keys;
    /// <summary>
    /// Scratch snapshot of root_obj's hierarchy; SaveCar fills it once, and Loading refills it
    /// after each part is spawned and clears it when finished.
    /// </summary>
    public Transform[] all_transforms;
    /// <summary>
    /// Running write index for SaveCar's foreach loop; it must be 0 when SaveCar starts, and
    /// SaveCar resets it to 0 at the end.
    /// </summary>
    public int id;
    public int[] ids;
    /// <summary>
    /// Index, within the same arrays, of each transform's parent; it stays 0 for joints and for
    /// transforms whose parent is not in the snapshot.
    /// </summary>
    public int[] chaild_of;

    private Vector3 touch_pos;
    private Camera cam;
    private Ray ray;
    private RaycastHit hit;
    /// <summary>
    /// Prefab placed by Create; Changeobj swaps it when a bought palette item is chosen.
    /// </summary>
    public GameObject obj;
    /// <summary>
    /// Preview prefab that is instantiated at the clicked joint before the real part is placed.
    /// </summary>
    public GameObject obj_priwiev;
    /// <summary>
    /// Palette of part prefabs. The index is the one sent to each palette button via SetIndex and
    /// passed back to Changeobj, and Loading looks prefabs up here by name.
    /// </summary>
    public GameObject[] objs;
    /// <summary>
    /// Set on each touch Began in constructor and destroy modes; in destroy mode it is cleared when
    /// a touch moves more than 0.8 pixels in a frame.
    /// </summary>
    private bool can_build;
    public GameObject root_obj;
    private Rigidbody root_body;
    /// <summary>
    /// Joint the preview was last snapped to; Create spawns the real part at this joint's position.
    /// </summary>
    private GameObject temp_hit_obj;
    /// <summary>
    /// Shared scratch reference whose meaning follows state: the placement preview in constructor
    /// mode, the highlighted part in destroy mode, the moved part being edited in config mode, and
    /// a transient object inside CreateButtons and Loading.
    /// </summary>
    public GameObject temp_obj;
    private Rigidbody temp_body;
    private HingeJoint temp_joint;
    /// <summary>
    /// Mode string. It stays "null" until CreateButtons switches to "help_q" or Loading finishes
    /// and sets "constructor"; most public handlers do nothing unless it holds a specific value.
    /// </summary>
    private string state = "null";
    /// <summary>
    /// Indices into local.language, read by GetText.
    /// </summary>
    public int share_text_id = 3;
    public int build_text_id = 1;
    public int destroy_text_id = 2;
    public int building_text_id = 24;
    public int destroing_text_id = 25;
    public int zooming_id = 26;
    public int back_text_id = 27;
    /// <summary>
    /// Localised labels filled by GetText 0.1 s after Awake; they are null before that.
    /// </summary>
    private string share_text, build_text, destroy_text, building_text, destroing_text, zooming_text, back_text;
    /// <summary>
    /// Placement permission set from outside through CanCreate; Create needs it to be true and
    /// clears it after each placement.
    /// </summary>
    private bool can_create;
    /// <summary>
    /// Rotation recorded from the preview by rotate, rotate_ten and Create.
    /// </summary>
    private Quaternion inst_rotation;
    private GameObject root_gui;
    private Image obj_image;
    private RectTransform constructor_gui, game_gui, mes;
    private Text build_del_text, button_state_text;
    private Image eraseing_building_ico, erase_build_ico;
    public Sprite erasing_ico, building_ico, erase_ico, build_ico;
    private bool rool_wheel;
    private bool t_left, t_right;
    /// <summary>
    /// Renderers currently tinted red in destroy mode; ClearPaint restores them and callers set
    /// this to null afterwards.
    /// </summary>
    private Renderer[] renders;
    /// <summary>
    /// Colour of the first highlighted renderer only; ClearPaint writes it back to every renderer
    /// in renders.
    /// </summary>
    private Color startColor;
    public GameObject button_example;
    private RectTransform buttons_area;
    public RectTransform[] all_categories;
    private Animator buttons_anim;
    /// <summary>
    /// Declared size fields for the palette area; nothing shown here reads or writes them.
    /// </summary>
    private int area_size;
    private Vector2 temp_size;
    private float temp_button_size;
    private GameObject scroll;

    private RectTransform save_gui;
    private string car_name;
    private InputField input;
    private RectTransform load_gui;
    public GameObject load_button;
    private RectTransform buttons_scroll;
    private string file_for_load;
    private GameObject load_temp_button;

    private GameObject orbit_cam;

    private GameObject recenter_button;
    private Text recenter_button_text;
    private GameObject recenter_help;
    private GameObject help_q_winndow;

    private GameObject load_mech_error;

    /// <summary>
    /// Cached copy of PlayerPrefs "money", refreshed by UpdateMoney and compared against item
    /// prices in TrueBayItem.
    /// </summary>
    private int gold;
    /// <summary>
    /// Price of the item awaiting purchase confirmation; it is reset to 0 when the dialog closes.
    /// </summary>
    private int temp_cost;
    /// <summary>
    /// Prefab being bought and the palette button that requested it; TrueBayItem unlocks and
    /// re-clicks that button.
    /// </summary>
    private GameObject temp_bay_item,temp_button_for_bay;
    private Text gold_vis;
    private GameObject bay_item_window;
    private GameObject no_money_window;
    private GameObject shop_window;
    private GameObject billing;

    private AudioSource aud;
    public AudioClip start_sound;

    private localise local;

    private GameObject menu;
    private GameObject money_button,rot_button,rotten_button,cos_conrol_button,menu_button;
    private GameObject del_help;

    private GameObject firebase_manager;
    /// <summary>
    /// One-shot flag set by Save(bool) and consumed by SaveCar, which sends the save name to
    /// firebase_manager when it is true.
    /// </summary>
    private bool send_to_base;

    private GameObject new_help_window;

    private GameObject money_effect;

    private GameObject analit;

    private GameObject offer_window;
    private Text offet_cost;
    private string offer_cost_string;

    private GameObject config_window;
    private GameObject config_chose_obj;
    private GameObject config_timing_window;
    public GameObject config_button;
    private RectTransform config_buttons_root;
    public GameObject custom_button_prefab;
    private custom_button temp_custom;

    private GameObject delete_all_q;

    private GameObject delete_all_button;

    private string device_id;
    /// <summary>
    /// Notification shown by Create when the build holds parts from another device.
    /// </summary>
    private GameObject build_natification;

    private GameObject send_ban_natification;
    private GameObject sender_input_window;
    private GameObject blocks_cound_natification_window;

    private GameObject thanks_window;

    private GameObject sender_nick;

    private GameObject rate_q_window;
    private GameObject wats_new_window;
	IEnumerator GetText()
	{
		// Reads after a 0.1 s delay rather than directly in Awake, so the label fields are null
		// for that first moment.
		yield return new WaitForSeconds(0.1f);
		share_text = local.language[share_text_id];
		build_text = local.language[build_text_id];
		destroy_text = local.language[destroy_text_id];
		building_text = local.language[building_text_id];
		destroing_text = local.language[destroing_text_id];
		zooming_text = local.language[zooming_id];
		back_text = local.language[back_text_id];
	}
	public void QuitGame()
	{
		
		Application.Quit();
	}
	private void Awake()
	{
        // This id is stamped on every placed part and compared by CheckDeviceId to detect parts
        // that came from another device.
        device_id = SystemInfo.deviceUniqueIdentifier;

        analit = GameObject.FindGameObjectWithTag("analit");

        // Localisation component found by tag, used by GetText and by CreateButtons for part
        // names.
        local = GameObject.FindGameObjectWithTag("localize").GetComponent<localise>();
		StartCoroutine("GetText");
		aud = GetComponent<AudioSource>();
		

		orbit_cam = GameObject.FindGameObjectWithTag("orbit_cam");
		cam = GetComponent<Camera>();
        billing = GameObject.FindGameObjectWithTag("billing");

		root_gui = GameObject.FindGameObjectWithTag("GUI");

        firebase_manager = GameObject.FindGameObjectWithTag("firebase");

        // The UI references below are looked up by child path; if a path does not exist, Find
        // returns null and the chained call throws, which stops Awake.
        help_q_winndow = root_gui.transform.Find("help_q").gameObject;

		recenter_button = root_gui.transform.Find("recenter").gameObject;

		recenter_button_text = root_gui.transform.Find("recenter/Text").GetComponent<Text>();

		recenter_help = root_gui.transform.Find("recenter_help").gameObject;

		obj_image = root_gui.transform.Find("constructor/obj_img").GetComponent<Image>();

		constructor_gui = root_gui.transform.Find("constructor").GetComponent<RectTransform>();

		build_del_text = constructor_gui.Find("build/Text").GetComponent<Text>();

		button_state_text = constructor_gui.Find("destroy/Text").GetComponent<Text>();

		eraseing_building_ico = constructor_gui.Find("destroy/Image").GetComponent<Image>();

		erase_build_ico = constructor_gui.Find("build/Image").GetComponent<Image>();

		mes = root_gui.transform.Find("mes").GetComponent<RectTransform>();

		buttons_area = root_gui.transform.Find("constructor/elements").GetComponent<RectTransform>();

		// The five category panels, indexed 0 to 4; CreateButtons uses each part's
		// menu_image.category_index to choose the panel.
		all_categories = new RectTransform[5];

		all_categories[0] = buttons_area.Find("woods").GetComponent<RectTransform>();

		all_categories[1] = buttons_area.Find("metall").GetComponent<RectTransform>();

		all_categories[2] = buttons_area.Find("moved").GetComponent<RectTransform>();

		all_categories[3] = buttons_area.Find("decor").GetComponent<RectTransform>();

		all_categories[4] = buttons_area.Find("marbles").GetComponent<RectTransform>();

		buttons_anim = buttons_area.GetComponent<Animator>();

		scroll = root_gui.transform.Find("constructor/elements").gameObject;

		game_gui = root_gui.transform.Find("controls").GetComponent<RectTransform>();

		save_gui = root_gui.transform.Find("save_gui").GetComponent<RectTransform>();

		load_gui = root_gui.transform.Find("load_gui").GetComponent<RectTransform>();

		buttons_scroll = load_gui.transform.Find("scroll/buttons").GetComponent<RectTransform>();

		load_mech_error = root_gui.transform.Find("mech_load_error").gameObject;

		menu = root_gui.transform.Find("menu_window").gameObject;

		money_button = root_gui.transform.Find("constructor/money").gameObject;

		rotten_button = root_gui.transform.Find("constructor/rot_ten").gameObject;

		rot_button = root_gui.transform.Find("constructor/rot").gameObject;

		cos_conrol_button = root_gui.transform.Find("constructor/cos_control").gameObject;

		menu_button = root_gui.transform.Find("constructor/menu").gameObject;

		del_help = root_gui.transform.Find("constructor/del_help").gameObject;

		gold_vis = constructor_gui.Find("money/Text").GetComponent<Text>();

		bay_item_window = constructor_gui.Find("true_bay_element").gameObject;

		no_money_window = constructor_gui.Find("no_money").gameObject;

		shop_window = constructor_gui.Find("shop").gameObject;
        rate_q_window = root_gui.transform.Find("rate_q").gameObject;
        new_help_window = root_gui.transform.Find("new_helps").gameObject;
        money_effect = root_gui.transform.Find("controls/money").gameObject;
        offer_window = root_gui.transform.Find("offer").gameObject;
        offet_cost = offer_window.transform.Find("cost").GetComponent<Text>();
        delete_all_q = root_gui.transform.Find("delete_all_q").gameObject;
        delete_all_button = constructor_gui.transform.Find("destroy_all").gameObject;
        build_natification = root_gui.transform.Find("build_natif").gameObject;
        send_ban_natification = root_gui.transform.Find("send_ban_natif").gameObject;
        sender_input_window = root_gui.transform.Find("sender_nick").gameObject;
        blocks_cound_natification_window = root_gui.transform.Find("blocks_count_natif").gameObject;
        thanks_window = root_gui.transform.Find("thanks").gameObject;

        wats_new_window = root_gui.transform.Find("wats_new").gameObject;



        // Save-name input read by EnterEnded.
        input = save_gui.Find("Panel/name").GetComponent<InputField>();

		// The object tagged "Player" is the build root, and every placed part becomes its child.
		root_obj = GameObject.FindGameObjectWithTag("Player");
		root_body = root_obj.GetComponent<Rigidbody>();

        config_window = root_gui.transform.Find("config_mode").gameObject;
        config_chose_obj = config_window.transform.Find("chose_obj").gameObject;
        config_timing_window = config_window.transform.Find("config").gameObject;
        config_buttons_root = config_timing_window.transform.Find("timing/buttons").GetComponent<RectTransform>();

        sender_nick = root_gui.transform.Find("sender_nick").gameObject;


        // Called before CreateButtons starts, so the what's-new window can appear above the help
        // question on first run.
        CheckWatsNew();

        // Builds the palette after a 0.2 s delay and then either loads the "temp" build or asks
        // about help.
        StartCoroutine("CreateButtons");
        // Reports the current money balance to analytics at every scene start, when an analytics
        // object exists.
        if (analit != null)
        {
            analit.SendMessage("SetCat", "moneyHave", SendMessageOptions.DontRequireReceiver);
            analit.SendMessage("SendEvent", PlayerPrefs.GetInt("money").ToString(), SendMessageOptions.DontRequireReceiver);

        }
        // Shows the stored balance straight away, before any purchase.
        UpdateMoney();
    }

    /// <summary>
    /// Opens a mail link with a preset subject.
    /// </summary>
    public void MailMe()
    {
        Application.OpenURL("mailto:support@studio.example?subject=Marble%20Run");
    }
    /// <summary>
    /// Shows the what's-new window once: the "v12" PlayerPrefs key is written the first time, so
    /// later launches skip it.
    /// </summary>
    private void CheckWatsNew()
    {
        if (!PlayerPrefs.HasKey("v12"))
        {
            PlayerPrefs.SetInt("v12", 1);
            wats_new_window.SetActive(true);
        }
    }
    public void CloseWatsNew()
    {
        wats_new_window.SetActive(false);
    }
    /// <summary>
    /// Runs at the end of every Loading call and increments the "sesion" counter each time. The
    /// rate prompt opens only when the counter reads exactly 22 before the increment: a stored 21
    /// shows nothing and becomes 22, and the next load shows the prompt and stores 23.
    /// </summary>
    private void RateGameQ()
    {
        if (PlayerPrefs.GetInt("sesion") == 22)
        {
            rate_q_window.SetActive(true);
            recenter_button.SetActive(false);
            state = "rate_q";
            PlayerPrefs.SetInt("sesion", PlayerPrefs.GetInt("sesion") + 1);
        }else
        {
            PlayerPrefs.SetInt("sesion", PlayerPrefs.GetInt("sesion") + 1);
        }
    }
    /// <summary>
    /// Returns to constructor mode and opens the store page for the app.
    /// </summary>
    public void YesRate()
    {
        state = "constructor";
        recenter_button.SetActive(true);
        rate_q_window.SetActive(false);
        Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
    }
    /// <summary>
    /// Closes the rate prompt without opening anything.
    /// </summary>
    public void NoRate()
    {
        state = "constructor";
        rate_q_window.SetActive(false);
        recenter_button.SetActive(true);
    }
    private void OfferCurensyCode(string code)
    {
        
    }
    /// <summary>
    /// Stores the price text and shows it in the offer window.
    /// </summary>
    private void OfferCost(string cost)
    {

        offer_cost_string = cost;
        offet_cost.text = offer_cost_string;
        
    }
   
    /// <summary>
    /// Credits money only in game mode and ignores calls in any other state. For example, 50
    /// received with a stored 200 becomes 250, and the on-screen effect and label update.
    /// </summary>
    private void AddMoney(int m)
    {
        if (state == "game")
        {
            money_effect.SendMessage("AddMoney", m, SendMessageOptions.DontRequireReceiver);
            PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + m);
            UpdateMoney();
        }
    }
    /// <summary>
    /// Works only from the menu. It hides the builder UI and asks firebase_manager for shared
    /// builds, and the "user_mechs" state then gates paging, sorting and closing.
    /// </summary>
    public void OpenUsersMechs()
    {
        if (state == "menu")
        {
            if (analit != null)
            {
                analit.SendMessage("SetCat", "Base", SendMessageOptions.DontRequireReceiver);
                analit.SendMessage("SendEvent", "OPenBase", SendMessageOptions.DontRequireReceiver);

            }
            menu.SetActive(false);
            recenter_button.SetActive(false);
            constructor_gui.gameObject.SetActive(false);
            firebase_manager.SendMessage("GetMechs", SendMessageOptions.DontRequireReceiver);
            state = "user_mechs";
        }
    }
    /// <summary>
    /// Page and sort requests are forwarded only while the shared-build browser is open.
    /// </summary>
    public void LeftPage()
    {
        if (state == "user_mechs"){
            firebase_manager.SendMessage("LeftPage", SendMessageOptions.DontRequireReceiver);
    }

    }

    public void RightPage()
    {
        if (state == "user_mechs")
        {
            firebase_manager.SendMessage("RightPage", SendMessageOptions.DontRequireReceiver);
        }
    }
    public void SortByRating()
    {
        if (state == "user_mechs")
        {
            firebase_manager.SendMessage("SortMechsByRating", SendMessageOptions.DontRequireReceiver);
        }
    }
    public void SortByDate()
    {
        if (state == "user_mechs")
        {
            firebase_manager.SendMessage("SortMechsByDate", SendMessageOptions.DontRequireReceiver);
        }
    }
    /// <summary>
    /// Clears the browser data and returns to constructor mode.
    /// </summary>
    public void CloseUserMecs()
    {
        if (state == "user_mechs")
        {
            print("close_mechs");
            firebase_manager.SendMessage("ClearData", SendMessageOptions.DontRequireReceiver);
            constructor_gui.gameObject.SetActive(true);
            recenter_button.SetActive(true);
            state = "constructor";
        }
    }
   
    /// <summary>
    /// Decides whether the build may be shared. If any part carries another device's id, the ban
    /// notice opens. Otherwise, a build with at least 50 parts goes on to the name input, and a
    /// smaller one opens the block-count notice. Both notices use the "send_ban" state, and
    /// SendBanClose closes either one.
    /// </summary>
    public void CheckSendBan()
    {
        if (CheckDeviceId())
        {
            send_ban_natification.SetActive(true);
            recenter_button.SetActive(false);
            menu.SetActive(false);
            state = "send_ban";
        }
        else
        {
            if (CheckBuildCount())
            {
                StateInput();
            }else
            {
                blocks_cound_natification_window.SetActive(true);
                recenter_button.SetActive(false);
                menu.SetActive(false);
                state = "send_ban";

            }
        }
    }

    /// <summary>
    /// Counts every menu_image under root_obj, nested ones included, so only placed parts are
    /// counted and joints are not. For example, 49 parts returns false and 50 returns true.
    /// </summary>
    bool CheckBuildCount()
    {
        menu_image[] objs = root_obj.GetComponentsInChildren<menu_image>();
        if (objs.Length>=50)
        {
            return true;
        }
        return false;
       
    }
    
    /// <summary>
    /// Closes either sharing notice and returns to constructor mode.
    /// </summary>
    public void SendBanClose()
    {
        blocks_cound_natification_window.SetActive(false);
        send_ban_natification.SetActive(false);
        recenter_button.SetActive(true);
        state = "constructor";
    }
    /// <summary>
    /// Removes the whole build except the root's direct joint children, then returns to constructor
    /// mode.
    /// </summary>
    public void SendBanRemove()
    {
        RemoveConstruction();
        send_ban_natification.SetActive(false);
        recenter_button.SetActive(true);
        state = "constructor";
    }
    /// <summary>
    /// Shows the nickname window and sets the state that SendMech requires.
    /// </summary>
    public void StateInput()
    {
        sender_nick.SetActive(true);
        firebase_manager.SendMessage("FocusInput",SendMessageOptions.DontRequireReceiver);
        state = "input_constructor_name";
    }
    /// <summary>
    /// Sets state to "menu" first because Save checks for that state. The true argument makes
    /// SaveCar send the save name to firebase_manager once the file is written.
    /// </summary>
    public void SendMech()
    {
        if(state == "input_constructor_name")
        {
            if (analit != null)
            {
                analit.SendMessage("SetCat", "Base", SendMessageOptions.DontRequireReceiver);
                analit.SendMessage("SendEvent", "SendMech", SendMessageOptions.DontRequireReceiver);

            }
            firebase_manager.SendMessage("SetSenderName", SendMessageOptions.DontRequireReceiver);
            state = "menu";
            Save(true);
        }
    }
    /// <summary>
    /// Forwarded only while the shared-build browser is open.
    /// </summary>
    public void AlreadyCloseMess()
    {
        if(state == "user_mechs")
        {
            firebase_manager.SendMessage("CloseAlreadyMess", SendMessageOptions.DontRequireReceiver);
        }
    }
    /// <summary>
    /// Reloads the balance from PlayerPrefs, so the cached gold and the label follow every change
    /// made elsewhere.
    /// </summary>
    private void UpdateMoney()
    {
        gold =PlayerPrefs.GetInt("money");
        gold_vis.text = gold.ToString();
    }
    
    
    
    
   

    /// <summary>
    /// Open external web pages.
    /// </summary>
    public void OpenSite()
    {
        Application.OpenURL("http://studio.example/");
    }
    public void OpenVK()
    {
        Application.OpenURL("https://vk.com/example_community");
    }
    /// <summary>
    /// The menu opens only from constructor mode and closes only from menu mode, so the two
    /// handlers toggle between exactly these two states.
    /// </summary>
    public void OpemMenu()
    {
        if (state == "constructor")
        {
            menu.SetActive(true);
            state = "menu";
        }
    }
    public void CloseMenu()
    {
        if (state == "menu")
        {
            menu.SetActive(false);
            state = "constructor";
        }
    }
    /// <summary>
    /// Switches to the help screens, whose "help" state also changes how destr behaves.
    /// </summary>
    public void Help_q_Yes()
    {
        constructor_gui.gameObject.SetActive(false);
        help_q_winndow.SetActive(false);
        menu.SetActive(false);
        new_help_window.SetActive(true);
        state = "help";
    }

    /// <summary>
    /// Sets first_load so later launches load "temp" directly instead of asking. Changeobj runs
    /// after state becomes "constructor" because it ignores calls in any other state.
    /// </summary>
    public void Help_q_No()
    {
        help_q_winndow.SetActive(false);
        recenter_button.SetActive(true);
        state = "constructor";
        Changeobj(0, null);
        PlayerPrefs.SetInt("first_load", 1);
        print("no help");
        StartCoroutine(Loading("temp"));
    }
    /// <summary>
    /// Returns to the builder, and on the very first run also marks first_load and loads the "temp"
    /// build.
    /// </summary>
    public void CloseNewHelps()
    {
        new_help_window.SetActive(false);
        help_q_winndow.SetActive(false);
        recenter_button.SetActive(true);
        constructor_gui.gameObject.SetActive(true);
        state = "constructor";
        Changeobj(0, null);
        if (!PlayerPrefs.HasKey("first_load"))
        {
            PlayerPrefs.SetInt("first_load", 1);
            print("no help");
            StartCoroutine(Loading("temp"));
        }
    }

    private void OnGUI()
    {
        
    }
    
    private void DisableGameGui()
    {
        game_gui.gameObject.SetActive(false);
    }
   
    /// <summary>
    /// Opens an external rules page.
    /// </summary>
    public void OpenRulezz()
    {
        Application.OpenURL("https://vk.com/topic-100000000_10000000");
    }
    public void MoneyChet()
    {
    }
    /// <summary>
    /// From destroy mode only. It restores the highlight colours and clears renders before the
    /// confirmation opens, so a later ClearPaint has nothing to repaint.
    /// </summary>
    public void DeleteAllQ()
    {
        if (state == "destroy")
        {
            ClearPaint();
            renders = null;
            delete_all_q.SetActive(true);
            state = "delete_all_q";
        }
    }
    /// <summary>
    /// Confirmation returns to destroy mode and removes the build; the No handler only closes the
    /// dialog.
    /// </summary>
    public void DeleteAllYes()
    {
        if(state == "delete_all_q")
        {
            state = "destroy";
            delete_all_q.SetActive(false);
            RemoveConstruction();
        }
    }
    public void DeleteAllNo()
    {
        if (state == "delete_all_q")
        {
            state = "destroy";
            delete_all_q.SetActive(false);
        }
    }
    /// <summary>
    /// Destroys each direct child of the root except those named "joint". Destroy is deferred to
    /// the end of the frame, so childCount does not shrink during the loop and every index is
    /// visited. Joints nested inside parts go with their parent part.
    /// </summary>
    public void RemoveConstruction()
    {
        for (int i = 0; i < root_obj.transform.childCount; i++)
        {
            if (root_obj.transform.GetChild(i).name != "joint")
            {
                Destroy(root_obj.transform.GetChild(i).gameObject);
            }
        }
    }
    public void GetNextBallFocus()
    {
        orbit_cam.SendMessage("GetNextBall", SendMessageOptions.DontRequireReceiver);
    }
    /// <summary>
    /// Discards the placement preview so it cannot be picked, then waits in Update for a tap on a
    /// part that has a moved_obj.
    /// </summary>
    public void ConfigMode()
    {
        if(state == "constructor")
        {
            constructor_gui.gameObject.SetActive(false);
            config_window.SetActive(true);
            config_chose_obj.SetActive(true);
            state = "config_chose_obj";
            if(temp_obj != null)
            {
                Destroy(temp_obj);
                temp_obj = null;
            }
        }
    }
    /// <summary>
    /// Destroys the generated key rows. temp_obj is only cleared, not destroyed, because here it
    /// refers to a real part of the build.
    /// </summary>
    public void CloseConfigMode()
    {
        constructor_gui.gameObject.SetActive(true);
        for (int i = 0; i < config_buttons_root.childCount; i++)
        {
            Destroy(config_buttons_root.GetChild(i).gameObject);
        }
        config_chose_obj.SetActive(false);
        config_timing_window.SetActive(false);
        config_window.SetActive(false);
        state = "constructor";
        temp_obj = null;
    }
    /// <summary>
    /// A three-press cycle. The first press in constructor mode spawns a custom_button under
    /// game_gui and enters part selection, the second starts choosing a rotation, and the third
    /// sends CreateEnd and returns to constructor mode. The game panel is turned on first on every
    /// call.
    /// </summary>
    public void CustomControl()
    {
        game_gui.gameObject.SetActive(true);
        if (state == "constructor")
        {
            temp_custom = Instantiate(custom_button_prefab).GetComponent<custom_button>();
            temp_custom.transform.SetParent(game_gui);
            temp_custom.transform.localScale = Vector3.one;
            state = "custom_chose_obj";
            if (temp_obj != null)
            {
                Destroy(temp_obj);
                temp_obj = null;
            }
        }
        else if (state == "custom_chose_obj")
        {
            temp_custom.SendMessage("RotIndicator");
            state = "custom_rot";
        }
        else if (state == "custom_rot")
        {
            temp_custom.SendMessage("CreateEnd");
            state = "constructor";
        }
    }
    /// <summary>
    /// Cancels the button being built in either of its two creation steps.
    /// </summary>
    public void CancelCustomControl()
    {
        if (state == "custom_chose_obj" || state == "custom_rot")
        {
            game_gui.gameObject.SetActive(true);
            temp_custom.SendMessage("CancelCreate");
            state = "constructor";
        }
    }
    /// <summary>
    /// The panel is activated first because GetComponentsInChildren skips inactive objects by
    /// default. Afterwards it stays visible only while delete mode is on.
    /// </summary>
    public void CustomDeleteMode(bool d)
    {
        if (state == "constructor")
        {
            game_gui.gameObject.SetActive(true);
            foreach (custom_button a in game_gui.GetComponentsInChildren<custom_button>())
            {
                a.SendMessage("DeleteMode", d);
            }
            game_gui.gameObject.SetActive(d);
        }
    }
    /// <summary>
    /// Only objects tagged "wheel" or "fire_weapon", or named "turbina", are accepted. The current
    /// state decides whether the part is added to the button or has its direction changed.
    /// </summary>
    void CustomChoseObj(GameObject part)
    {
        if (part.tag == "wheel" || part.tag == "fire_weapon" || part.name == "turbina")
        {
            game_gui.gameObject.SetActive(true);
            temp_custom.SendMessage(state == "custom_chose_obj" ? "AddObj" : "ChangeRot", part);
        }
    }
    /// <summary>
    /// Builds one row per motion key. Each row's number equals the key's index in moved_obj.keys,
    /// which Remove and the GetTime/GetValue callbacks depend on.
    /// </summary>
    void GetMovedData()
    {
        if(state == "config_timing")
        {
            config_chose_obj.SetActive(false);
            config_timing_window.SetActive(true);
            moved_obj m_o = temp_obj.GetComponent<moved_obj>();
            for(int i=0;i<m_o.keys.Count;i++)
            {
                GameObject b = Instantiate(config_button);

                b.transform.SetParent(config_buttons_root);
                b.transform.localScale = Vector3.one;
                config_value c_v = b.GetComponent<config_value>();
                c_v.number = i;
                c_v.SetValuesAtAwake(c_v.number,m_o.keys[i].time, m_o.keys[i].value);
            }
            StartCoroutine(MoveScrollAtStart());
        }
    }
    /// <summary>
    /// Waits 0.1 s before resetting the row list to its left end.
    /// </summary>
    IEnumerator MoveScrollAtStart()
    {
        yield return new WaitForSeconds(0.1f);
        config_buttons_root.parent.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;
    }
    /// <summary>
    /// Appends a key with direction 1, time 0 and value 0. The row number is taken before Add, so
    /// it equals the new key's index: with 3 keys the row becomes number 3.
    /// </summary>
    public void AddNewConfigValue()
    {
        moved_obj m_o = temp_obj.GetComponent<moved_obj>();
        
        GameObject b = Instantiate(config_button);

        b.transform.SetParent(config_buttons_root);
        b.transform.localScale = Vector3.one;
        config_value c_v = b.GetComponent<config_value>();
        c_v.number = m_o.keys.Count;
        MovedKey k = new MovedKey();
        k.direction = 1;
        k.time = 0;
        k.value = 0;
        m_o.keys.Add(k);
        c_v.SetValuesAtAwake(c_v.number,0,0);
        StartCoroutine(MoveScrollAddValue());
    }
    /// <summary>
    /// Scrolls to the right end so the new row is visible.
    /// </summary>
    IEnumerator MoveScrollAddValue()
    {
        yield return new WaitForSeconds(0.1f);
        config_buttons_root.parent.GetComponent<ScrollRect>().horizontalNormalizedPosition = 1f;
    }
    /// <summary>
    /// Removes the key and renumbers every row above it from the shifted list. For example, with
    /// keys 0 to 3, removing 1 turns rows 2 and 3 into rows 1 and 2, which then show the former
    /// keys 2 and 3.
    /// </summary>
    public void Remove(int index)
    {
        moved_obj m_o = temp_obj.GetComponent<moved_obj>();
        m_o.keys.Remove(m_o.keys[index]);
        foreach (config_value c_v in config_buttons_root.GetComponentsInChildren<config_value>())
        {
            if (c_v.number > index)
            {
                c_v.number--;
                c_v.SetValuesAtAwake(c_v.number, m_o.keys[c_v.number].time, m_o.keys[c_v.number].value);
            }
        }
    }
    /// <summary>
    /// Row callbacks write straight into the selected part's key list by row number.
    /// </summary>
    public void GetTimeFromConfig(float t, int index)
    {
        moved_obj m_o = temp_obj.GetComponent<moved_obj>();
        m_o.keys[index].time = t;
    }
    public void GetValueFromConfig(float v, int index)
    {
        moved_obj m_o = temp_obj.GetComponent<moved_obj>();
        m_o.keys[index].value = v;
    }
    // Update is called once per frame
    void Update()
    {
        // Each frame takes a screenshot on Q and then handles input for the current state. The
        // editor uses the mouse, and devices react only while exactly one touch is down. A click
        // counts only when click_tester on the builder UI reports no press over the UI.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            Application.CaptureScreenshot("screen" + UnityEngine.Random.Range(1, 999).ToString() + ".png");
        }

        // A hit on a moved_obj itself, or on a child of one, selects that part for key editing.
        if (state == "config_chose_obj")
        {
            if (Application.isEditor)
            {
                ray = cam.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 5f));
                Physics.Raycast(ray, out hit);
                if (Input.GetMouseButtonDown(0) && !constructor_gui.GetComponent<click_tester>().down)
                {
                    if (hit.collider != null && hit.collider.GetComponent<moved_obj>() != null)
                    {
                        state = "config_timing";
                        temp_obj = hit.collider.gameObject;
                        GetMovedData();
                    }
                    if (hit.collider != null && hit.collider.transform.parent != null && hit.collider.transform.parent.GetComponent<moved_obj>() != null)
                    {
                        state = "config_timing";
                        temp_obj = hit.collider.transform.parent.gameObject;
                        GetMovedData();
                    }
                }
            }
            else
            {
                foreach (Touch touch in Input.touches)
                {
                    if (Input.touchCount == 1 && touch.phase == TouchPhase.Began && !constructor_gui.GetComponent<click_tester>().down)
                    {
                        ray = cam.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y, 5f));
                        Physics.Raycast(ray, out hit);
                        if (hit.collider != null)
                        {
                            if (hit.collider.GetComponent<moved_obj>() != null)
                            {
                                state = "config_timing";
                                temp_obj = hit.collider.gameObject;
                                GetMovedData();
                            }
                            if (hit.collider.transform.parent != null && hit.collider.transform.parent.GetComponent<moved_obj>() != null)
                            {
                                state = "config_timing";
                                temp_obj = hit.collider.transform.parent.gameObject;
                                GetMovedData();
                            }
                        }
                    }
                }

            }
        }
        // The tapped object goes to CustomChoseObj, which filters by tag or name.
        if (state == "custom_chose_obj" || state == "custom_rot")
        {
            if (Application.isEditor)
            {
                ray = cam.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 5f));
                Physics.Raycast(ray, out hit);
                if (Input.GetMouseButtonDown(0) && !constructor_gui.GetComponent<click_tester>().down && hit.collider != null)
                {
                    CustomChoseObj(hit.collider.gameObject);
                }
            }
            else
            {
                foreach (Touch touch in Input.touches)
                {
                    if (Input.touchCount == 1 && touch.phase == TouchPhase.Began && !constructor_gui.GetComponent<click_tester>().down)
                    {
                        ray = cam.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y, 5f));
                        Physics.Raycast(ray, out hit);
                        if (hit.collider != null)
                        {
                            CustomChoseObj(hit.collider.gameObject);
                        }
                    }
                }
            }
        }
           // Clicking an object named "joint" snaps the preview to that joint's position and
           // rotation, creating the preview first if there is none. Moving it resets any earlier
           // rotate presses, because the rotation is copied from the joint.
           if (state == "constructor")
        {
            if (Application.isEditor)
            {                
                ray = cam.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 5f));
                Physics.Raycast(ray, out hit);
                if (Input.GetMouseButtonDown(0) && !constructor_gui.GetComponent<click_tester>().down && hit.collider != null && hit.collider.gameObject.name == "joint")
                {
                    if (temp_obj == null)
                    {
                        temp_hit_obj = hit.collider.transform.gameObject;//трансформ попавщий в луч
                        temp_obj = Instantiate(obj_priwiev, hit.collider.transform.position, temp_hit_obj.transform.rotation);
                    }
                    else
                    {
                        temp_hit_obj = hit.collider.transform.gameObject;
                        temp_obj.transform.position = hit.collider.transform.position;
                        temp_obj.transform.rotation = temp_hit_obj.transform.rotation;
                    }

                }
            }
            else
            {
                foreach (Touch touch in Input.touches)
                {
                    if (Input.touchCount == 1)
                    {
                        if (touch.phase == TouchPhase.Began)
                        {

                            can_build = true;
                        }
                        if (touch.phase == TouchPhase.Began && can_build && !constructor_gui.GetComponent<click_tester>().down)
                        {
                            ray = cam.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y, 5f));
                            Physics.Raycast(ray, out hit);
                            if (hit.collider != null && hit.collider.gameObject.name == "joint")
                            {
                                if (temp_obj == null)
                                {
                                    temp_hit_obj = hit.collider.transform.gameObject;
                                    temp_obj = Instantiate(obj_priwiev, temp_hit_obj.transform.position, temp_hit_obj.transform.rotation);
                                }
                                else
                                {
                                    temp_hit_obj = hit.collider.transform.gameObject;
                                    temp_obj.transform.position = temp_hit_obj.transform.position;
                                    temp_obj.transform.rotation = temp_hit_obj.transform.rotation;
                                }
                            }

                        }
                    }
                }
            }

        }
        // A hit is resolved to its owning part and highlighted; Create then deletes it.
        if (state == "destroy")
        {
            if (Application.isEditor)
            {                
                
                ray = cam.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 5f));
                Physics.Raycast(ray, out hit);
                if (hit.collider != null && hit.collider.transform.root.name == "root")
                {
                    if (Input.GetMouseButtonDown(0) && !constructor_gui.GetComponent<click_tester>().down)
                    {
                        
                        GetObjForDestroy(hit);
                        
                        
                    }
                }
                
            }
            else
            {
                
                foreach (Touch touch in Input.touches)
                {
                    if (Input.touchCount == 1)
                    {
                        if (touch.phase == TouchPhase.Began)
                        {

                            can_build = true;
                        }
                        if (touch.deltaPosition.magnitude > .8f)
                        {
                            can_build = false;
                        }
                        if (touch.phase == TouchPhase.Began && !constructor_gui.GetComponent<click_tester>().down)
                        {
                            ray = cam.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y, 5f));
                            Physics.Raycast(ray, out hit);
                            if (hit.collider != null)
                            {
                                GetObjForDestroy(hit);
                            }
                        }

                    }
                }
            }

        }
        // A tap on the build makes the orbit camera target the tapped object. A joint hands over
        // its parent part instead.
        if (state == "recenter")
        {
            if (Application.isEditor)
            {                
                if (!constructor_gui.GetComponent<click_tester>().down && Input.GetMouseButtonDown(0))
                {
                    ray = cam.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 5f));
                    Physics.Raycast(ray, out hit);
                    if ((hit.collider != null && hit.transform.root.name == "root") || (hit.collider != null && hit.transform.name == "root"))
                    {
                        if (hit.collider.transform.name == "joint")
                        {
                            orbit_cam.SendMessage("NewTarget", hit.collider.transform.parent, SendMessageOptions.DontRequireReceiver);
                        }
                        else
                        {
                            orbit_cam.SendMessage("NewTarget", hit.collider.transform, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
            else
            {
                if (Input.touchCount == 1)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        ray = cam.ScreenPointToRay(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 5f));
                        Physics.Raycast(ray, out hit);
                        if ((hit.collider != null && hit.transform.root.name == "root") || (hit.collider != null && hit.transform.name == "root"))
                        {

                            if (hit.collider.transform.name == "joint")
                            {
                                orbit_cam.SendMessage("NewTarget", hit.collider.transform.parent, SendMessageOptions.DontRequireReceiver);
                            }
                            else
                            {
                                orbit_cam.SendMessage("NewTarget", hit.collider.transform, SendMessageOptions.DontRequireReceiver);
                            }
                        }
                    }
                }
            }
        }

        // Keyboard controls for play mode are broadcast to every component under the root: down
        // sends "go", up sends "go_back", left and right send the turn messages, and space sends
        // "fireEnd". A key press sends true and its release sends false.
        if (state == "game")
        {

            if (Input.GetKeyDown("down"))
            {
                root_obj.BroadcastMessage("go", true, SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetKeyUp("down"))
            {
                root_obj.BroadcastMessage("go", false, SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetKeyDown("up"))
            {
                root_obj.BroadcastMessage("go_back", true, SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetKeyUp("up"))
            {
                root_obj.BroadcastMessage("go_back", false, SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetKeyDown("left"))
            {
                root_obj.BroadcastMessage("turnleft", true, SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetKeyUp("left"))
            {
                root_obj.BroadcastMessage("turnleft", false, SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetKeyDown("right"))
            {
                root_obj.BroadcastMessage("turnright", true, SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetKeyUp("right"))
            {
                root_obj.BroadcastMessage("turnright", false, SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetKeyDown("space"))
            {
                root_obj.BroadcastMessage("fireEnd", true, SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetKeyUp("space"))
            {
                root_obj.BroadcastMessage("fireEnd", false, SendMessageOptions.DontRequireReceiver);
            }

        }
    }

    /// <summary>
    /// Resolves the hit to the object carrying menu_image, either the hit object or its nearest
    /// ancestor, and ignores hits without one. The previous highlight is restored before the new
    /// part is painted.
    /// </summary>
    private void GetObjForDestroy(RaycastHit hit)
    {                        
        if (hit.collider.GetComponent<menu_image>() != null)
        {

            temp_obj = hit.collider.gameObject;
        }
        else
        {
            menu_image parent_image = hit.collider.gameObject.GetComponentInParent<menu_image>();
            if (parent_image == null)
            {
                return;
            }
            temp_obj = parent_image.gameObject;

        }
        if (temp_obj != null)
        {
            ClearPaint();
        }               
            PaintForDestroy();                    
        
    }

    /// <summary>
    /// Turns the preview 90 degrees about its local Z axis, so four presses bring it back to the
    /// start.
    /// </summary>
    public void rotate()
    {
        if (state == "constructor" && temp_obj!=null)
        {
            temp_obj.transform.Rotate(0, 0, 90f, Space.Self);
            inst_rotation = temp_obj.transform.rotation;
        }
    }
    /// <summary>
    /// Turns the preview 10 degrees about its local Z axis, so 36 presses make a full turn.
    /// </summary>
    public void rotate_ten()
    {
        if (state == "constructor" && temp_obj != null)
        {
            temp_obj.transform.Rotate(0, 0, 10f, Space.Self);
            inst_rotation = temp_obj.transform.rotation;
        }
    }
    /// <summary>
    /// Toggles camera-target picking. While it is active the builder UI is hidden and the button
    /// shows the back label; leaving it restores the zoom label and opens category 0.
    /// </summary>
    public void RecenterCamera()
    {
        if (state == "constructor")
        {
            state = "recenter";
            recenter_button_text.text = back_text;
            constructor_gui.gameObject.SetActive(false);
            recenter_help.SetActive(true);
        }
        else if (state == "recenter")
        {
            state = "constructor";
            recenter_button_text.text = zooming_text;
            constructor_gui.gameObject.SetActive(true);
            recenter_help.SetActive(false);
            OpenCategory(0);
        }

    }
    /// <summary>
    /// After 0.2 s, creates one palette button per prefab inside the "buttons" child of its
    /// category panel. Button i receives index i, which Changeobj later uses to look it up.
    /// </summary>
    IEnumerator CreateButtons()
    {
        yield return new WaitForSeconds(.2f);
        if (temp_obj != null)
        {
            Destroy(temp_obj);
        }
        for (int i = 0; i < objs.Length; i++)
        {
            temp_obj = Instantiate(button_example);
            temp_obj.transform.SetParent(all_categories[objs[i].GetComponent<menu_image>().category_index].Find("buttons"));
            temp_obj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            // An unbought item is unlocked when PlayerPrefs holds 1 under the prefab's name;
            // otherwise its lock overlay shows the price.
            if (!objs[i].GetComponent<menu_image>().bayed)
            {
                if (PlayerPrefs.GetInt(objs[i].name) == 1)
                {
                    objs[i].GetComponent<menu_image>().bayed = true;
                }
                else
                {
                    temp_obj.transform.Find("lock").gameObject.SetActive(true);
                    temp_obj.transform.Find("lock/cost").GetComponent<Text>().text = objs[i].GetComponent<menu_image>().cost.ToString();
                }
            }
            temp_obj.transform.Find("Image").GetComponent<Image>().sprite = objs[i].GetComponent<menu_image>().img;
            // Part names come from the localisation table, indexed by menu_image.my_id.
            temp_obj.transform.Find("Text").GetComponent<Text>().text = local.units_names[objs[i].GetComponent<menu_image>().my_id];
            temp_obj.SendMessage("SetListIndex", 1, SendMessageOptions.DontRequireReceiver);
            temp_obj.SendMessage("SetIndex", i, SendMessageOptions.DontRequireReceiver);
            temp_obj = null;
        }
        // Makes sure the saves directory exists before any save or load touches it.
        if (!Directory.Exists(Application.persistentDataPath + "/saves1"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/saves1");
        }
       // After the first run, the last "temp" build is loaded; on the first run the help question
       // appears instead.
       if (PlayerPrefs.HasKey("first_load"))
        {
            StartCoroutine(Loading("temp"));
        }else
        {
            help_q_winndow.SetActive(true);
            state = "help_q";
        }
        StartCoroutine("MoveScrolls");
         OpenCategory(0);
   }

    /// <summary>
    /// The palette animator switches panels through its "cat" integer parameter.
    /// </summary>
    public void OpenCategory(int category)
    {
        buttons_anim.SetInteger("cat", category);
    }
    /// <summary>
    /// Fires the animator's "close" trigger and resets "cat" to 0.
    /// </summary>
    public void CloseAll()
    {
        buttons_anim.SetTrigger("close");
        buttons_anim.SetInteger("cat", 0);
    }

    /// <summary>
    /// Scrolls every category to the top after a 0.1 s delay.
    /// </summary>
    IEnumerator MoveScrolls()
    {
        yield return new WaitForSeconds(.1f);
        for (int i = 0; i < all_categories.Length; i++)
        {
            all_categories[i].GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
        }
    }
    /// <summary>
    /// Reloading the scene runs Awake again, and once first_load is set this reloads "temp", which
    /// StartGame wrote, so the build returns as it was before play.
    /// </summary>
    public void ReloadLevel()
    {
        if (state == "game")
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
    /// <summary>
    /// Saves the current build as "temp" first, while its joints still exist, and only then
    /// destroys every joint. SaveCar re-shows the builder UI and sets state to "constructor", so
    /// the lines after it must hide that UI again and set "game" last.
    /// </summary>
    public void StartGame()
    {
        if (state == "constructor")
        {
            car_name = "temp";
            if (File.Exists(Application.persistentDataPath + "/saves1/" + "temp" + ".gn"))
            {
                File.Delete(Application.persistentDataPath + "/saves1/" + "temp" + ".gn");
            }
            SaveCar();

            Transform[] t = root_body.GetComponentsInChildren<Transform>();
            foreach (Transform a in t)
            {
                if (a.name == "joint")
                {
                    Destroy(a.gameObject);
                }
            }
            aud.PlayOneShot(start_sound, 0.7F);
            constructor_gui.gameObject.SetActive(false);
            game_gui.gameObject.SetActive(true);
            recenter_button.SetActive(false);
            // Balls are made non-kinematic and woken so physics starts moving them.
            GameObject[] balls_go = GameObject.FindGameObjectsWithTag("ball");

            foreach (GameObject a in balls_go)
            {
                a.GetComponent<Rigidbody>().isKinematic = false;
                a.GetComponent<Rigidbody>().WakeUp();
            }
            orbit_cam.SendMessage("StartGame", SendMessageOptions.DontRequireReceiver);
            // Every component under the root receives NewParent once play begins.
            root_obj.BroadcastMessage("NewParent", SendMessageOptions.DontRequireReceiver);

            can_create = false;
            if (temp_obj != null)
            {
                Destroy(temp_obj);
            }

            state = "game";
        }
    }
    /// <summary>
    /// On-screen controls broadcast their press state as true or false to every component under the
    /// root.
    /// </summary>
    public void TFire(bool s)
    {
        root_obj.BroadcastMessage("fire", s, SendMessageOptions.DontRequireReceiver);
    }
    public void FireEnd(bool s)
    {
        root_obj.BroadcastMessage("fireEnd", s, SendMessageOptions.DontRequireReceiver);
    }
    public void Rool(bool r)
    {
        root_obj.BroadcastMessage("go", r, SendMessageOptions.DontRequireReceiver);
    }
    public void RoolBack(bool b)
    {
        root_obj.BroadcastMessage("go_back", b, SendMessageOptions.DontRequireReceiver);
    }
    public void TurnLeft(bool l)
    {
        root_obj.BroadcastMessage("turnleft", l, SendMessageOptions.DontRequireReceiver);
    }
    public void TurnRight(bool r)
    {
        root_obj.BroadcastMessage("turnright", r, SendMessageOptions.DontRequireReceiver);
    }
    public void FunUp(bool r)
    {
        root_obj.BroadcastMessage("fun_up", r, SendMessageOptions.DontRequireReceiver);
    }
    public void FunDowm(bool b)
    {
        root_obj.BroadcastMessage("fun_down", b, SendMessageOptions.DontRequireReceiver);
    }
    /// <summary>
    /// Lets an external component allow or block the next placement.
    /// </summary>
    public void CanCreate(bool c)
    {
        can_create = c;
    }
    /// <summary>
    /// Runs only in constructor mode. A bought item becomes the current prefab, and the old preview
    /// is destroyed so the next joint click creates the new preview. An unbought item opens the
    /// purchase dialog and records the prefab, its price and its button.
    /// </summary>
    public void Changeobj(int index,GameObject butt)
    {
        if (state == "constructor")
        {
            GameObject new_on = objs[index];
            temp_button_for_bay = butt;
            if(new_on.GetComponent<menu_image>().bayed)
            {
                if (temp_obj != null)
                {
                    Destroy(temp_obj);
                }

                obj = new_on;
                obj_priwiev = new_on.GetComponent<menu_image>().prewiev;
                obj_image.sprite = obj.GetComponent<menu_image>().img;
            }else
            {
                state = "true_bai_item";
                temp_bay_item = new_on;
                temp_cost = new_on.GetComponent<menu_image>().cost;
                bay_item_window.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Logs the attempt, then checks the cached gold. With 120 gold and a price of 100, the item is
    /// marked bought and persisted, and the balance becomes 20. The dialog closes before the button
    /// is re-clicked, so state is back to "constructor" when Changeobj runs and selects the item.
    /// </summary>
    public void TrueBayItem()
    {
        if(state == "true_bai_item")
        {
            if (analit != null)
            {
                analit.SendMessage("SetCat", "Items", SendMessageOptions.DontRequireReceiver);
                analit.SendMessage("SendEvent", "TryeGet:" + temp_bay_item.name, SendMessageOptions.DontRequireReceiver);

            }
            if (gold>=temp_cost)
            {

                if (analit != null)
                {
                    analit.SendMessage("SetCat", "Items", SendMessageOptions.DontRequireReceiver);
                    analit.SendMessage("SendEvent", "GetIt:" + temp_bay_item.name, SendMessageOptions.DontRequireReceiver);

                }
                temp_bay_item.GetComponent<menu_image>().bayed = true;
                temp_button_for_bay.transform.Find("lock").gameObject.SetActive(false);
                PlayerPrefs.SetInt(temp_bay_item.name, 1);
                PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money")-temp_cost);
                UpdateMoney();
                CanselTrueBayItem();
                temp_button_for_bay.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);


            }
            else
            {
                // Not enough gold: the dialog closes and the no-money window opens, from which the
                // shop can be reached.
                if (analit != null)
                {
                    analit.SendMessage("SetCat", "Items", SendMessageOptions.DontRequireReceiver);
                    analit.SendMessage("SendEvent", "NoMoneyFor:" + temp_bay_item.name, SendMessageOptions.DontRequireReceiver);

                }
                bay_item_window.SetActive(false);
                temp_cost = 0;
                state = "no_money";
                no_money_window.SetActive(true);
            }

        }
    }
    public void CanselNoMoney()
    {
        if (state == "no_money")
        {
            state = "constructor";
            no_money_window.SetActive(false);
        }
    }
    /// <summary>
    /// The shop opens from the builder or from the no-money window.
    /// </summary>
    public void OpenShop()
    {
        if (state == "constructor" || state == "no_money")
        {
            if (analit != null)
            {
                analit.SendMessage("SetCat", "money", SendMessageOptions.DontRequireReceiver);
                analit.SendMessage("SendEvent", "OpenShop", SendMessageOptions.DontRequireReceiver);

            }
            no_money_window.SetActive(false);
            state = "shop";
            shop_window.SetActive(true);
        }
    }
    public void CloseShop()
    {
        if (state == "shop")
        {
            shop_window.SetActive(false);
            state = "constructor";
        }
    }
    /// <summary>
    /// Forwards the product id to the billing object.
    /// </summary>
    public void TrueBayGold(string sku) //покупка игрового обмена
    {
        billing.SendMessage("TrueBay", sku, SendMessageOptions.DontRequireReceiver);
    }
    public void TrueGetFreeGold()
    {
        billing.SendMessage("GetFreeMoney", SendMessageOptions.DontRequireReceiver);
    }
    /// <summary>
    /// Replaces the shop with the thank-you window until CloseThanksWindow returns to constructor
    /// mode.
    /// </summary>
    void TakeMoney(int m) // проверенная покупка
    {
        shop_window.SetActive(false);
        thanks_window.SetActive(true);
        state = "thanks";
    }
    public void CloseThanksWindow()
    {
        thanks_window.SetActive(false);
        state = "constructor";
    }
    /// <summary>
    /// Closes the purchase dialog without buying and clears the price.
    /// </summary>
    public void CanselTrueBayItem()
    {
        if (state == "true_bai_item")
        {
            bay_item_window.SetActive(false);
            temp_cost = 0;
            state = "constructor";
        }
    }
    /// <summary>
    /// In constructor mode, places the real part where the preview stands. If another device's part
    /// is found, the notification opens and state becomes "build_natif", but the part is still
    /// placed in this call.
    /// </summary>
    public void Create()
    {
        if (state == "constructor")
        {
            if (temp_obj != null && can_create)
            {
                if (CheckDeviceId())
                {
                    BanBuildNatification();
                }
                // The rotation is read before the preview is destroyed. The new part is parented
                // to the root rather than to the joint.
                inst_rotation = temp_obj.transform.rotation;
                Destroy(temp_obj);
                temp_obj = Instantiate(obj, temp_hit_obj.GetComponent<Collider>().transform.position, inst_rotation);
                temp_obj.transform.SetParent(root_obj.transform);
                temp_obj.GetComponent<menu_image>().device_id = device_id;
                orbit_cam.SendMessage("NewTarget", temp_obj.transform, SendMessageOptions.DontRequireReceiver);
                // The "(Clone)" suffix is removed because saving and Loading match parts to
                // prefabs by exact name.
                temp_obj.name = obj.name;
                temp_obj = null;
                can_create = false;
                // Custom buttons re-check their part indices after the hierarchy changes.
                custom_button[] cust = game_gui.GetComponentsInChildren<custom_button>();
                foreach (custom_button a in cust)
                {
                    game_gui.gameObject.SetActive(true);
                    a.SendMessage("ReCheckIndexis", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        // In destroy mode, deletes the highlighted part and lets the custom buttons re-check their
        // indices.
        if (state == "destroy")
        {
            Destroy(temp_obj);
            renders = null;
            custom_button[] cust = game_gui.GetComponentsInChildren<custom_button>();
            foreach (custom_button a in cust)
            {
                game_gui.gameObject.SetActive(true);
                a.SendMessage("ReCheckIndexis", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    /// <summary>
    /// Shows the notice about parts from another device; its handlers return to constructor mode,
    /// and one of them also removes the build.
    /// </summary>
    private void BanBuildNatification()
    {
        build_natification.SetActive(true);
        state = "build_natif";
    }
    public void CloseBanNatification()
    {
        build_natification.SetActive(false);
        state = "constructor";
    }
    public void BanNatifDelAll()
    {
        build_natification.SetActive(false);
        RemoveConstruction();
        state = "constructor";
    }
    /// <summary>
    /// Returns true as soon as any placed part's device_id differs from this device's id. For
    /// example, a loaded build from another device returns true on its first part, and an empty
    /// build returns false.
    /// </summary>
    private bool CheckDeviceId()
    {
        bool r=false;
        menu_image[] objs= root_obj.GetComponentsInChildren<menu_image>();
        for(int i = 0; i < objs.Length; i++)
        {if (r==false)
            if (objs[i].device_id != device_id)
            {
                print(objs[i].name);
                r = true;
            }
        }
        return r;
    }
    /// <summary>
    /// Toggles between build and destroy modes by swapping the palette and action buttons, the
    /// labels and the icons. In the "help" state it only swaps the two labels.
    /// </summary>
    public void destr()
    {
        if (state != "help") {
        if (state == "destroy")
        {
            ClearPaint();
            renders = null;
            if (temp_obj != null)
            {
                temp_obj = null;
            }
            scroll.SetActive(true);
            money_button.SetActive(true);
            rotten_button.SetActive(true);
            rot_button.SetActive(true);
            menu_button.SetActive(true);
            obj_image.gameObject.SetActive(true);
            recenter_button.SetActive(true);
            del_help.SetActive(false);
            delete_all_button.SetActive(false);
            button_state_text.text = destroy_text;
            build_del_text.text = build_text;
            eraseing_building_ico.sprite = erasing_ico;
            erase_build_ico.sprite = build_ico;
            OpenCategory(0);
            state = "constructor";
        }
        else
        {
            if (state == "constructor")
            {
                scroll.SetActive(false);
                money_button.SetActive(false);
                rotten_button.SetActive(false);
                rot_button.SetActive(false);
                menu_button.SetActive(false);
                obj_image.gameObject.SetActive(false);
                recenter_button.SetActive(false);
                del_help.SetActive(true);
                delete_all_button.SetActive(true);
                button_state_text.text = building_text;
                build_del_text.text = destroing_text;
                        eraseing_building_ico.sprite = building_ico;
                        erase_build_ico.sprite = erase_ico;
                state = "destroy";
                if (temp_obj != null)
                {
                    Destroy(temp_obj);
                }
            }
        }
    }else
        {
            if(button_state_text.text == destroy_text)
            {
                button_state_text.text = building_text;
                build_del_text.text = destroing_text;
            }
            else
            {
                button_state_text.text = destroy_text;
                build_del_text.text = build_text;
            }
        }
    }
    /// <summary>
    /// Writes startColor back to each renderer that still exists; renderers of deleted parts are
    /// skipped by the null check.
    /// </summary>
    private void ClearPaint()
    {
        if (renders != null)
        {
            foreach (Renderer r in renders)
            {
                if (r != null)
                {
                    r.material.color = startColor;
                }
            }
        }
    }
    /// <summary>
    /// Remembers the first renderer's colour and tints every renderer of the part red. Accessing
    /// .material gives each renderer its own material instance.
    /// </summary>
    private void PaintForDestroy()
    {
        if (temp_obj != null)
        {
            renders = temp_obj.GetComponentsInChildren<Renderer>();
            if (renders.Length > 0)
            {
                startColor = renders[0].material.color;
            }

            foreach (Renderer r in renders)
            {
                r.material.color = Color.red;

            }
        }
    }
    /// <summary>
    /// Deletes a save and its thumbnail; the thumbnail name is taken from t with any extension
    /// removed.
    /// </summary>
    public void Remove(string t)
    {
        File.Delete(Application.persistentDataPath + "/saves1/" + t + ".gn");
        File.Delete(Application.persistentDataPath + "/saves1/" + Path.GetFileNameWithoutExtension(t) + ".jpg");
    }
    
    /// <summary>
    /// Opens the name input from the menu only and remembers whether the save is also to be shared.
    /// </summary>
    public void Save(bool send)
    {
       if(state == "menu")
        {
            send_to_base = send;
            state = "save"; 
            save_gui.gameObject.SetActive(true);
            constructor_gui.gameObject.SetActive(false);
            menu.SetActive(false);
            recenter_button.SetActive(false);
            input.Select();
        }
    }
    /// <summary>
    /// An empty name becomes "def" plus a random number from 0 to 9998. An existing save with the
    /// same name is deleted together with its thumbnail, so the new save replaces it.
    /// </summary>
    public void EnterEnded()
    {
        car_name = input.text;
        if (car_name == string.Empty)
        {
            car_name = "def" + UnityEngine.Random.Range(0, 9999).ToString();
        }
        if (!Directory.Exists(Application.persistentDataPath + "/saves1"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/saves1");
        }
        DirectoryInfo d = new DirectoryInfo(Application.persistentDataPath + "/saves1/");
        FileInfo[] Files = d.GetFiles();
        foreach (FileInfo file in Files)
        {
            if (file.Name == car_name + ".gn")
            {
                File.Delete(file.FullName);
                File.Delete(Application.persistentDataPath + "/saves1/" + Path.GetFileNameWithoutExtension(file.Name) + ".jpg");
            }
        }
        StartCoroutine("CaptureScren");
    }
    /// <summary>
    /// Hides the UI and waits for the end of the frame, so the screenshot is taken without the UI.
    /// It scales the image to 500 by 300, writes it as JPG at quality 30, then restores the UI and
    /// writes the build.
    /// </summary>
    public IEnumerator CaptureScren()
    {
        root_gui.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        TextureScale.Bilinear(tex, 500, 300);
        tex.Apply();
        // Save Bytes
        byte[] byt = tex.EncodeToJPG(30);
        File.WriteAllBytes(Application.persistentDataPath + "/saves1/" + car_name + ".jpg", byt);

        root_gui.gameObject.SetActive(true);
        
        SaveCar();
    }
    /// <summary>
    /// Writes parallel arrays in GetComponentsInChildren order, with the root first. For root(0),
    /// partA(1), joint(2) and partB(3) under partA, chaild_of[3] is 1. Joints keep only an index,
    /// so the positions of later parts stay aligned.
    /// </summary>
    public void SaveCar()
    {
        all_transforms = root_obj.GetComponentsInChildren<Transform>();
        obj_count = all_transforms.Length;
        object_tupe = new string[obj_count];
        device_ids = new string[obj_count];
        obj_pos_x = new float[obj_count];
        obj_pos_y = new float[obj_count];
        obj_pos_z = new float[obj_count];
        obj_rot_x = new float[obj_count];
        obj_rot_y = new float[obj_count];
        obj_rot_z = new float[obj_count];
        chaild_of = new int[obj_count];
        keys = new Motor[obj_count];
        ids = new int[obj_count];

        foreach (Transform t in all_transforms)
        {
            ids[id] = id;
            if (t.name != "joint")
            {
                object_tupe[id] = t.name;
                if (t.GetComponent<menu_image>() != null)
                {
                    device_ids[id] = t.GetComponent<menu_image>().device_id;

                }
                obj_pos_x[id] = t.position.x;
                obj_pos_y[id] = t.position.y;
                obj_pos_z[id] = t.position.z;
                obj_rot_x[id] = t.eulerAngles.x;
                obj_rot_y[id] = t.eulerAngles.y;
                obj_rot_z[id] = t.eulerAngles.z;
                moved_obj m_o = t.GetComponent<moved_obj>();
                if (m_o != null)
                {
                    keys[id] = new Motor();
                    keys[id].keys = m_o.keys;
                }
                    // Linear search for the parent's index in the same snapshot; the first match
                    // wins.
                    for (int j = 0; j < obj_count; j++)
                {
                    if (t.parent != null && t.parent == all_transforms[j])
                    {
                        chaild_of[id] = j;
                        break;
                    }
                }
}
            id++;
        }
        id = 0;
        machine m = new machine();
        m.obj_count = obj_count;
        m.object_tupe = object_tupe;
        m.device_id = device_ids;
        m.obj_pos_x = obj_pos_x;
        m.obj_pos_y = obj_pos_y;
        m.obj_pos_z = obj_pos_z;
        m.obj_rot_x = obj_rot_x;
        m.obj_rot_y = obj_rot_y;
        m.obj_rot_z = obj_rot_z;
        m.chaild_of = chaild_of;
        m.motor = keys;
        // Inactive custom buttons are saved as well, with their part indices, directions, icon and
        // panel position.
        custom_button[] cust = game_gui.GetComponentsInChildren<custom_button>(true);
        m.custom_buttons_count = cust.Length;
        m.buttons = new CustomButton[cust.Length];
        for (int i = 0; i < cust.Length; i++)
        {
            m.buttons[i] = new CustomButton();
            m.buttons[i].objs_indexies = cust[i].objs_indexis;
            m.buttons[i].directs = cust[i].directs;
            m.buttons[i].ico = cust[i].ico_index;
            m.buttons[i].pos_x = cust[i].transform.localPosition.x;
            m.buttons[i].pos_y = cust[i].transform.localPosition.y;
        }
        
        // The file name is the save name with ".gn"; an existing file is overwritten by
        // File.Create.
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/saves1/" + car_name + ".gn");
        bf.Serialize(file, m);
        file.Close();
        if (send_to_base)//отправлять ли в базу
        {
            send_to_base = false;
            firebase_manager.SendMessage("SetMech", car_name, SendMessageOptions.DontRequireReceiver);

        }
        // Every save, including the "temp" one from StartGame, ends by restoring the builder UI
        // and setting state to "constructor".
        save_gui.gameObject.SetActive(false);
        menu.SetActive(false);
        constructor_gui.gameObject.SetActive(true);
        recenter_button.SetActive(true);
        orbit_cam.SendMessage("StartGame", SendMessageOptions.DontRequireReceiver);
        state = "constructor";
    }
    /// <summary>
    /// Rebuilds the list with one button per ".gn" save other than "temp", each showing its
    /// matching JPG thumbnail. File.ReadAllBytes throws if that thumbnail is missing.
    /// </summary>
    public void Load()
    {
        if (state == "menu")
        {
            state = "load";
            constructor_gui.gameObject.SetActive(false);
            recenter_button.SetActive(false);
            for (int i = 0; i < buttons_scroll.childCount; i++)
            {
                Destroy(buttons_scroll.GetChild(i).gameObject);
            }
            if (!Directory.Exists(Application.persistentDataPath + "/saves1"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/saves1");
            }
            DirectoryInfo d = new DirectoryInfo(Application.persistentDataPath + "/saves1/");
            FileInfo[] Files = d.GetFiles();
            foreach (FileInfo file in Files)
            {
                if (file.Extension == ".gn" && Path.GetFileNameWithoutExtension(file.Name)!="temp")
                {
                    load_temp_button = Instantiate(load_button);
                    load_temp_button.transform.SetParent(buttons_scroll);
                    load_temp_button.transform.localScale = new Vector3(1, 1, 1);
                    load_temp_button.transform.Find("Text").GetComponent<Text>().text = Path.GetFileNameWithoutExtension(file.Name);
                    Texture2D tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(Application.persistentDataPath + "/saves1/" + Path.GetFileNameWithoutExtension(file.Name) + ".jpg"));
                    Sprite picture = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    load_temp_button.transform.Find("Image").GetComponent<Image>().sprite = picture;
                    load_temp_button.GetComponent<load_button>().target_file = Path.GetFileNameWithoutExtension(file.Name);
                }
            }
            load_gui.gameObject.SetActive(true);
            // Counts every file in the folder, thumbnails and "temp" included. With only temp.gn
            // present the count is 1 and the "no saves" message opens; one named save adds its .gn
            // and .jpg, making 3.
            if (Files.Length < 2)
            {
                load_gui.gameObject.SetActive(false);
                constructor_gui.gameObject.SetActive(true);
                state = "mes";
                mes.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Closes the load list and returns to the menu state.
    /// </summary>
    public void CenselLoad()
    {
        constructor_gui.gameObject.SetActive(true);
        load_gui.gameObject.SetActive(false);
        recenter_button.SetActive(true);
        orbit_cam.SendMessage("StartGame", SendMessageOptions.DontRequireReceiver);
        state = "menu";
    }
    /// <summary>
    /// Clears the build except the root's direct joints, and removes every custom button, before
    /// reading. A missing "temp" save falls back to the bundled "temp" resource; any other missing
    /// file only shows the message.
    /// </summary>
    public IEnumerator Loading(string file_load)
    {
        constructor_gui.gameObject.SetActive(true);
        load_gui.gameObject.SetActive(false);
        if (temp_obj != null)
        {
            Destroy(temp_obj);
        }
        for (int i = 0; i < root_obj.transform.childCount; i++)
        {
            if (root_obj.transform.GetChild(i).name != "joint")
            {
                Destroy(root_obj.transform.GetChild(i).gameObject);
            }
        }
        foreach (custom_button a in game_gui.GetComponentsInChildren<custom_button>(true))
        {
            Destroy(a.gameObject);
        }

        if (File.Exists(Application.persistentDataPath + "/saves1/" + file_load + ".gn")|| file_load == "temp")
        {
            BinaryFormatter bf = new BinaryFormatter();
            // Deserialisation goes through machine_binder. If it throws one of the two caught
            // exceptions, the error panel opens and m stays the fresh instance.
            bf.Binder = new machine_binder();
            machine m = new machine();
            if (File.Exists(Application.persistentDataPath + "/saves1/" + file_load + ".gn"))
            {
                FileStream file = File.Open(Application.persistentDataPath + "/saves1/" + file_load + ".gn", FileMode.Open);
                try
                {
                    m = (machine)bf.Deserialize(file);
                    
                }
                catch (Exception e) when (e is ArgumentNullException || e is System.Runtime.Serialization.SerializationException)
                {
                    load_mech_error.SetActive(true);
                    print("error dats");
                }
                
                file.Close();
            }
            else
            {
                TextAsset textAsset = Resources.Load("temp") as TextAsset;
                MemoryStream memStream = new MemoryStream(textAsset.bytes);
                m = (machine)bf.Deserialize(memStream);
            }
            all_transforms = null;

            // Each record is matched against every palette prefab by name, and records with a null
            // name, such as joints, match nothing. Each spawned part waits 0.01 s before its world
            // pose is applied.
            for (int i = 0; i < m.obj_count; i++)
            {
                foreach (GameObject obj in objs)
                {
                    if (obj.name == m.object_tupe[i])
                    {
                        temp_obj = Instantiate(obj, new Vector3(0, 0, 0), Quaternion.identity);
                        yield return new WaitForSeconds(.01f);
                        temp_obj.name = obj.name;
                        temp_obj.transform.position = new Vector3(m.obj_pos_x[i], m.obj_pos_y[i], m.obj_pos_z[i]);
                        temp_obj.transform.eulerAngles = new Vector3(m.obj_rot_x[i], m.obj_rot_y[i], m.obj_rot_z[i]);
                        // The hierarchy is taken again after every part is spawned, so chaild_of
                        // indices resolve against the parts rebuilt so far. This needs the same
                        // transform order as at save time. SetParent keeps the world pose that was
                        // just set.
                        all_transforms = root_obj.GetComponentsInChildren<Transform>();
                        temp_obj.GetComponent<menu_image>().device_id = m.device_id[i];
                        for (int j = 0; j < all_transforms.Length; j++)
                        {

                            if (m.chaild_of[i] == j)
                            {
                                temp_obj.transform.SetParent(all_transforms[j]);
                            }


                        }
                        // Motion keys are restored only when the save has a motor array and the
                        // spawned part has a moved_obj.
                        if (m.motor != null)
                        {
                            moved_obj m_o = temp_obj.GetComponent<moved_obj>();
                            if (m_o != null)
                            {
                                m_o.keys = m.motor[i].keys;
                            } 
                        }
                        temp_obj = null;
                    }

                }

            }
            // Recreates each custom button at its saved panel position and asks it to re-link its
            // parts.
            for (int i = 0; i < m.custom_buttons_count; i++)
            {
                custom_button c_b = Instantiate(custom_button_prefab).GetComponent<custom_button>();
                c_b.transform.SetParent(game_gui);
                c_b.transform.localScale = Vector3.one;
                c_b.transform.localPosition = new Vector3(m.buttons[i].pos_x, m.buttons[i].pos_y, 0);
                c_b.objs_indexis = m.buttons[i].objs_indexies;
                c_b.directs = m.buttons[i].directs;
                c_b.ico_index = m.buttons[i].ico;
                game_gui.gameObject.SetActive(true);
                c_b.SendMessage("LoadObjects");
            }
        }else
        {
            state = "mes";
            mes.gameObject.SetActive(true);
        }
        all_transforms = null;
        // A downloaded shared build is loaded only once, because its file is deleted after
        // loading.
        if(file_load == "tempory_user_mech")
        {
            File.Delete(Application.persistentDataPath + "/saves1/" + file_load + ".gn");
        }
        // Every load ends in constructor mode with the first palette item selected and the
        // rate-prompt counter advanced.
        menu.SetActive(false);
        recenter_button.SetActive(true);
        state = "constructor";
        Changeobj(0, null);//возвращение первого элемента
        RateGameQ();
    }
    /// <summary>
    /// Closes the message and returns to the menu state.
    /// </summary>
    public void PonMes()
    {
        state = "menu";
        mes.gameObject.SetActive(false);
        recenter_button.SetActive(true);
    }
    private void ClearClass()
    {
        machine m = new machine();
        m.obj_count = 0;
        m.object_tupe = null;
        m.obj_pos_x = null;
        m.obj_pos_y = null;
        m.obj_pos_z = null;
        m.obj_rot_x = null;
        m.obj_rot_y = null;
        m.obj_rot_z = null;
        m.chaild_of = null;
    }

}
