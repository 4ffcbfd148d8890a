/*
 * Runs a community list of user-made machines kept in a Firebase database under UserMechs. The
 * Names node holds each entry's metadata, Icos holds a base64 icon and Datas holds the base64 save
 * file. Browsing is a chain of callbacks: Names is fetched, its keys are sorted newest first, the
 * current page's icons are fetched one at a time into icos_t, and CheckButtons rebuilds the button
 * list. Uploading checks that the name is free, then writes Names, Icos and Datas in that order,
 * each write started from the previous one's success handler. Downloading writes the decoded data
 * to a local save file and asks the camera object to load it. Voting changes an entry's rating
 * only when the stored last-vote time falls on an earlier year, month or day than the local clock,
 * as checked in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using FirebaseCSharp;
using UnityEngine;
using UnityEngine.UI;

public class fireb : MonoBehaviour {
	private GameObject all_gui;
	private GameObject users_mechs_gui;
	private GameObject connect_error_window;
	private GameObject loading_splash;
	private GameObject already_rate_mess;
	private GameObject sended;
	private GameObject already_name_mess;
	private GameObject load_mech_error;
	public GameObject user_button;

	/// <summary>
	/// First index into names shown on the current page. It moves in steps of 10 and each sort
	/// resets it to 0.
	/// </summary>
	private int page_index;
	/// <summary>
	/// Holds the total number of entries, taken from the count of the fetched dictionary. Paging
	/// stops when page_index + 10 reaches it.
	/// </summary>
	private int max_page_index = 10;
	private int next_items_count;

	private GameObject left_button;
	private GameObject right_button;
	/// <summary>
	/// "main" allows paging, sorting, loading and voting. "already_mess" blocks them until
	/// CloseAlreadyMess sets it back to "main".
	/// </summary>
	private string state = "main";

	private FirebaseCSharp.Firebase firebase;
	private FirebaseCSharp.Firebase user_mechs_base;
	private FirebaseCSharp.Firebase names_data_base;
	private FirebaseCSharp.Firebase icos_base;
	private FirebaseCSharp.Firebase rate_child;
	private FirebaseCSharp.Firebase data_base;
	private FirebaseCSharp.Firebase ico_child;
	private FirebaseCSharp.Firebase mech;

	private Dictionary<string, object> apparats = new Dictionary<string, object> ();
	/// <summary>
	/// Maps each entry name to its metadata dictionary (rating, data_creation, creator_name). It is
	/// indexed by the strings in names.
	/// </summary>
	private Dictionary<string, object> apparats_names = new Dictionary<string, object> ();
	/// <summary>
	/// Icons for the current page: slot k holds the icon of names[page_index + k]. GetIcoReady
	/// fills it and PaintGui reads it in the same order.
	/// </summary>
	private Texture2D[] icos_t = new Texture2D[10];
	private Text temp_rate_text;
	private int temp_rate_int;
	private string temp_apparat_name;
	/// <summary>
	/// Shared cursor. It counts icons fetched by GetIcos/GetIcoReady and then buttons painted by
	/// PaintGui, and each path resets it to 0 when finished, which the other path depends on.
	/// </summary>
	private int ico_index;
	private Dictionary<string, object> apparat_data = new Dictionary<string, object> ();
	private GameObject cam;
	/// <summary>
	/// Set only by CheckTime and cleared after a vote, so at most one vote is possible per run.
	/// </summary>
	private bool can_rate;
	/// <summary>
	/// Entry names in display order. The sort methods reorder this same list in place.
	/// </summary>
	public List<string> names = new List<string> ();
	private DateTime last_time;
	private string sender_name;
	InputField input_name;
	private localise loc;
	private string created_text;
	private int rat = 2;
	private FirebaseCSharp.Firebase rating;
	private string bytes_data;
	private string icos;
	FileStream file;
	byte[] data;
	byte[] ico;
	private string temp_name;
	public Texture2D tr_err;

	void Start () {
		// The handlers on the root reference are empty. They are attached here and detached again
		// in OnDisable.
		firebase = FirebaseCSharp.Firebase.CreateNew ("constructor-db.example");
		firebase.OnFetchSuccess += GetOKHandler;
		firebase.OnFetchFailed  += GetFailHandler;
		firebase.OnUpdateSuccess += SetOKHandler;
		firebase.OnUpdateFailed  += SetFailHandler;
		firebase.OnPushSuccess += PushOKHandler;
		firebase.OnPushFailed  += PushFailHandler;


		user_mechs_base = firebase.Child ("UserMechs");
		user_mechs_base.OnFetchSuccess += GetMechsReady;
		user_mechs_base.OnFetchFailed += GetMechsError;

		// Fetching this Names child is what starts browsing. It carries the metadata that the list
		// needs.
		names_data_base = user_mechs_base.Child ("Names");
		names_data_base.OnFetchFailed += GetMechsNamesError;
		names_data_base.OnFetchSuccess += GetMechsNamesNewReady;

		icos_base = user_mechs_base.Child ("Icos");

		data_base = user_mechs_base.Child ("Datas");
	}

	void Awake ()
	{
		all_gui = GameObject.FindGameObjectWithTag ("GUI");
		users_mechs_gui = all_gui.transform.Find ("users_mechs").gameObject;
		connect_error_window = all_gui.transform.Find ("connect_error").gameObject;
		loading_splash = all_gui.transform.Find ("loading_splash").gameObject;
		cam = GameObject.FindGameObjectWithTag ("MainCamera");
		left_button = users_mechs_gui.transform.Find ("left").gameObject;
		right_button = users_mechs_gui.transform.Find ("right").gameObject;
		already_rate_mess = all_gui.transform.Find ("aready_rate").gameObject;
		sended = all_gui.transform.Find ("sended").gameObject;
		input_name = all_gui.transform.Find ("sender_nick/Panel/name").GetComponent<InputField> ();
		already_name_mess = all_gui.transform.Find ("name_already").gameObject;
		load_mech_error = all_gui.transform.Find ("mech_load_error").gameObject;
		loc = GameObject.FindGameObjectWithTag ("localize").GetComponent<localise> ();

		// CheckTime runs only once, so can_rate reflects the stored vote time as of the moment
		// this component wakes.
		CheckTime ();
		StartCoroutine ("GetTexts");

	}

	IEnumerator GetTexts()
	{
		// created_text stays null until this half-second wait ends, and PaintGui puts it in front
		// of every creator name.
		yield return new WaitForSeconds (0.5f);
		created_text = loc.language [61];
	}

	void GetMechs ()
	{
		loading_splash.SetActive (true);
		StartCoroutine ("GetMecsNames");
	}

	/// <summary>
	/// Shows the splash through GetMechs, waits two seconds, then fetches the whole Names node. The
	/// result arrives in GetMechsNamesNewReady or GetMechsNamesError.
	/// </summary>
	IEnumerator GetMecsNames() {
		yield return new WaitForSeconds (2);
		StartCoroutine (FirebaseCSharp.Firebase.ToCoroutine (names_data_base.GetValue));
	}

	IEnumerator GetFromBase() {
		yield return new WaitForSeconds (2);
	}

	void GetMechsReady(FirebaseCSharp.Firebase sender, DataSnapshot snapshot)
	{
		apparats = snapshot.Value<Dictionary<string,object>>();
		max_page_index = apparats.Count;
		names = snapshot.Keys;

		CheckButtons ();
	}

	void GetMechsNamesNewReady(FirebaseCSharp.Firebase sender, DataSnapshot snapshot)
	{
		// The dictionary and key list replace any earlier data. SortMechsByDate then orders the
		// keys and starts fetching icons for page 0.
		apparats_names = snapshot.Value<Dictionary<string,object>>();
	
		max_page_index = apparats_names.Count;
		names = snapshot.Keys;

		SortMechsByDate ();
	}

	void GetMechsNamesError(FirebaseCSharp.Firebase sender, FirebaseError err)
	{
		print (err.Message);
		connect_error_window.SetActive (true);
		loading_splash.SetActive (false);

	}

	void GetMechsError(FirebaseCSharp.Firebase sender, FirebaseError err)
	{
		print (err.Message);
		connect_error_window.SetActive (true);
		loading_splash.SetActive (false);
	}

	public void CloseConnectError()
	{
		connect_error_window.SetActive (false);
	}


	IEnumerator IconsSplash()
	{
		loading_splash.SetActive (true);
		yield return new WaitForSeconds (2);
		GetIcos ();
	}

	/// <summary>
	/// Fetches the icon for slot ico_index of the current page. Handlers go on a new child
	/// reference each time and are removed in GetIcoReady or GetIcosError, so each fires once per
	/// request.
	/// </summary>
	void GetIcos()
	{
		ico_child = user_mechs_base.Child ("Icos/" + names [page_index+ico_index]);
		ico_child.OnFetchSuccess += GetIcoReady;
		ico_child.OnFetchFailed += GetIcosError;
		StartCoroutine (FirebaseCSharp.Firebase.ToCoroutine (ico_child.GetValue));
	}

	void GetIcoReady(FirebaseCSharp.Firebase sender, DataSnapshot snapshot)
	{
		Dictionary<string,object> dd = snapshot.Value<Dictionary<string,object>>();
		Texture2D loc_tr = new Texture2D (1, 1, TextureFormat.ARGB32, false);
		// RawJson "null" means no icon node exists. Bad base64 throws FormatException, and in that
		// case, in each caught exception and in the missing case, tr_err is used instead.
		if (snapshot.RawJson.ToString () != "null") {
			try	{
				loc_tr.LoadImage (Convert.FromBase64String (dd ["ico"].ToString ()));
			} catch (OverflowException e) {
				loc_tr = tr_err;
			} catch (FormatException e1) {
				loc_tr = tr_err;
			} catch (InvalidCastException e2) {
				loc_tr = tr_err;
			}
		} else {
			loc_tr = tr_err;
		}
		icos_t [ico_index] = loc_tr;
		ico_index++;


		// Example: page_index 20 and max_page_index 25. Icons 20..24 are fetched, ico_index
		// reaches 5, and 5 + 20 is not below 25, so the chain stops and the page is drawn. On a
		// full page it stops after 10 icons.
		if (ico_index < 10 && ico_index + page_index < max_page_index) {
			GetIcos ();
		} else {
			ico_index = 0;
			CheckButtons ();
		}

		sender.OnFetchSuccess -= GetIcoReady;
		sender.OnFetchFailed -= GetIcosError;
	}

	void GetIcosError(FirebaseCSharp.Firebase sender, FirebaseError err)
	{
		// The fetch chain ends here, so the splash is hidden and no page is drawn.
		print ("get icons error " + err.Message);
		connect_error_window.SetActive (true);
		loading_splash.SetActive (false);

		ico_child.OnFetchSuccess -= GetIcoReady;
		ico_child.OnFetchFailed -= GetIcosError;
	}

	/// <summary>
	/// Example with 25 entries: on page 0 the left arrow is hidden and the right one shown. On page
	/// 20, 30 &gt;= 25 hides the right arrow. Fewer than 10 entries always hides it.
	/// </summary>
	void CheckButtons()
	{
		left_button.SetActive (true);
		right_button.SetActive (true);

		// Old buttons are destroyed before PaintGui adds the buttons for the new page.
		ClearGUI ();

		if (page_index == 0) {

			left_button.SetActive (false);

		} 

		if (page_index + 10 >= max_page_index) {

			right_button.SetActive (false);

		}

		if (max_page_index < 10) {

			right_button.SetActive (false);
		}
		PaintGui ();
	}

	void PaintGui()
	{
		// Makes one button per index from page_index up to page_index + 9, stopping at
		// max_page_index. Texts come from apparats_names and icons come from icos_t in fetch
		// order.
		for (int i = page_index; i < page_index + 10; i++) {

			if (i < max_page_index) {
				
				Dictionary<string,object> loc_list = apparats_names [names [i]] as Dictionary<string, object> ;

				GameObject button = Instantiate (user_button);
				button.transform.SetParent (users_mechs_gui.transform.Find ("scroll/buttons"));
				button.transform.localScale = new Vector3 (1,1,1);

				Text temp_name = button.transform.Find ("name").GetComponent<Text> ();
				temp_name.text = names [i];

				Text rating = button.transform.Find ("rait").GetComponent<Text> ();
				if (loc_list.ContainsKey ("rating")) {
					long rat = Convert.ToInt64 (loc_list ["rating"]);
					rating.text = rat.ToString ();
				} else {
					rating.text = "0";
				}


				Text data = button.transform.Find ("img/data").GetComponent<Text> ();
				// data_creation holds the string form of DateTime.ToBinary. A missing value, an
				// overflowing value or one that FromBinary rejects falls back to a year-1900 date,
				// so a date always shows.
				long da = 1;
				if (loc_list.ContainsKey ("data_creation")) {
					try {
						da = Convert.ToInt64(loc_list ["data_creation"]);
					} catch (OverflowException oe) {
						da = new DateTime (1900, 1, 1).ToBinary ();
					}
				} else {
					print ("2");
					da = new DateTime (1900, 1, 1).ToBinary ();
				}
				try {
					data.text = DateTime.FromBinary (da).ToString ();
				} catch(ArgumentException ae) {
					da = new DateTime (1900, 1, 1).ToBinary ();
					data.text = DateTime.FromBinary (da).ToString ();
				}

				Text creat = button.transform.Find ("creator").GetComponent<Text> ();
				if (loc_list.ContainsKey ("creator_name")) {
					creat.text = created_text  + ":" + loc_list ["creator_name"].ToString ();
				} else {
					creat.text = "error";
				}

				// Here ico_index counts painted buttons from 0, which matches the slot order in
				// icos_t. It is reset afterwards for the next fetch.
				Texture2D tempo_tr = icos_t[ico_index];
				ico_index++;

				Sprite tempo_sprite = Sprite.Create(tempo_tr, new Rect(0f, 0f, tempo_tr.width, tempo_tr.height), new Vector2(0.5f, 0.5f));

				Image ico = button.transform.Find ("Image").GetComponent<Image>();
				ico.sprite = tempo_sprite;
			}
		}
		ico_index = 0;
		users_mechs_gui.SetActive (true);
		loading_splash.SetActive (false);
		// mov waits a tenth of a second and then sets normalizedPosition (0,1), the top of the
		// scroll view, after the new buttons are added.
		StartCoroutine ("mov");
	}

	IEnumerator mov()
	{
		yield return new WaitForSeconds (0.1f);

		users_mechs_gui.transform.Find ("scroll").GetComponent<ScrollRect> ().normalizedPosition = new Vector2 (0,1);
	}

	void LeftPage ()
	{
		if (state == "main") {
			
			loading_splash.SetActive (true);
			// Neither paging method checks bounds. Only CheckButtons hiding the arrows at the
			// first and last page keeps page_index in range.
			page_index -= 10;
			StartCoroutine ("IconsSplash");

		}
	}

	void RightPage()
	{
		if (state == "main") {

			loading_splash.SetActive (true);
			page_index += 10;
			StartCoroutine ("IconsSplash");
		}
	}

	void ClearGUI()
	{
		foreach (Transform children in users_mechs_gui.transform.Find("scroll/buttons")) {

			Destroy (children.gameObject);

		}
	}



	void ClearData()
	{
		page_index = 0;

		ClearGUI ();

		connect_error_window.SetActive (false);
		users_mechs_gui.SetActive (false);

		// After this, apparats_names is null, so PaintGui and the sorts need a new Names fetch
		// before they run again.
		apparats_names = null;
	}

	void SortMechsByRating()
	{
		// Bubble sort by rating, highest first. loc_names is the same list object as names, so the
		// swaps reorder names itself. Example: ratings 3,5,1 become 5,3,1 after the first pass's
		// single swap.
		if (state == "main") {

			Dictionary<string,object> loc_list = apparats_names;
			List<string> loc_names = names;


			///SORTING
			for (int i = 0; i < loc_names.Count; i++) {
				for (int j = 0; j < loc_names.Count - i - 1; j++) {

					Dictionary<string,object> loc_list2 = loc_list[loc_names[j]] as Dictionary<string, object> ;
					Dictionary<string,object> loc_list3 = loc_list[loc_names[j+1]] as Dictionary<string, object> ;


					// An entry without a rating gets rating 0 added to its metadata dictionary, so
					// later reads find the key.
					if (!loc_list2.ContainsKey ("rating")) {
						loc_list2.Add ("rating", 0);
					}
					if (!loc_list3.ContainsKey ("rating")) {
						loc_list3.Add ("rating", 0);
					}

					if (Convert.ToInt32 (loc_list2 ["rating"]) < Convert.ToInt32 (loc_list3 ["rating"])) {
						string name = loc_names [j];
						loc_names [j] = loc_names [j + 1];
						loc_names [j + 1] = name;
					}

				}
			}
			// Goes back to the first page and fetches icons again, because the order of names
			// changed.
			page_index = 0;
			StartCoroutine ("IconsSplash");
		}
	}

	void SortMechsByDate()
	{
		// Same bubble sort as by rating, with the newest data_creation first.
		if (state == "main") {

			Dictionary<string,object> loc_list = apparats_names;
			List<string> loc_names = names;

			///SORTING
			for (int i = 0; i < loc_names.Count; i++) {

				for (int j = 0; j < loc_names.Count - i - 1; j++) {

					Dictionary<string,object> loc_list2 = loc_list[loc_names[j]] as Dictionary<string, object> ;
					Dictionary<string,object> loc_list3 = loc_list[loc_names[j+1]] as Dictionary<string, object> ;

					long date1 = 0;
					if (loc_list2.ContainsKey ("data_creation")) {
						// Only a 20-character string is parsed. Any other length, or a missing
						// key, counts as the year-1900 fallback and moves toward the end.
						if (loc_list2 ["data_creation"].ToString ().Length == 20) {
							date1 = Convert.ToInt64 (loc_list2 ["data_creation"]);
						} else {
							date1 = new DateTime (1900, 1, 1).ToBinary ();
						}
					} else {
						date1 = new DateTime (1900, 1, 1).ToBinary ();
					}

					long date2 = 0;
					if (loc_list3.ContainsKey ("data_creation")) {
						if (loc_list3 ["data_creation"].ToString ().Length == 20) {
							date2 = Convert.ToInt64 (loc_list3 ["data_creation"]);
						} else {
							date2 = new DateTime (1900, 1, 1).ToBinary ();
						}
					} else {
						date2 = new DateTime (1900, 1, 1).ToBinary ();
					}

					DateTime d1 = DateTime.FromBinary (date1);
					DateTime d2 = DateTime.FromBinary (date2);

					if (d1 < d2) {
						string name = loc_names [j];
						loc_names [j] = loc_names [j + 1];
						loc_names [j + 1] = name;
					}

				}
			}
			loc_list = null;
			page_index = 0;
			StartCoroutine ("IconsSplash");
		}
	}

	void LoadApparat(string name)
	{
		if (state == "main") {

			// The name is kept in a field so that LoadApp, which runs after the two-second splash,
			// knows which Datas child to fetch.
			temp_apparat_name = name;

			StartCoroutine ("LoadAppSplash");
		}



	}

	IEnumerator LoadAppSplash()
	{
		loading_splash.SetActive (true);
		yield return new WaitForSeconds (2);
		LoadApp ();
	}

	void LoadApp()
	{
		mech = data_base.Child (temp_apparat_name);
		mech.OnFetchSuccess += MechLoaded;
		mech.OnFetchFailed += MechLoadError;
		StartCoroutine (FirebaseCSharp.Firebase.ToCoroutine (mech.GetValue));
	}

	void MechLoaded(FirebaseCSharp.Firebase sender, DataSnapshot snapshot)
	{
		apparat_data = snapshot.Value<Dictionary<string,object>>();

		LoadingApparat ();
	}

	void MechLoadError(FirebaseCSharp.Firebase sender, FirebaseError err)
	{
		print (err.Message);
		load_mech_error.SetActive (true);
		loading_splash.SetActive (false);
	}

	void LoadingApparat()
	{
		users_mechs_gui.SetActive (false);
		ClearGUI ();

		// Decodes the base64 "data" field. An ArgumentNullException leaves an empty array, so an
		// empty file is written in that case.
		Dictionary<string,object> loc_list = apparat_data;

		byte[] loc_array = new byte[0];
		try{
			loc_array = Convert.FromBase64String (loc_list["data"].ToString ());
		} catch(ArgumentNullException) {
			print ("data error");
		}


		// Always writes the same file name, overwriting the previous download. The camera gets
		// that name without the .gn extension through SendMessage.
		FileStream file = File.Create (Application.persistentDataPath + "/saves1/tempory_user_mech.gn");

		file.Write (loc_array, 0, loc_array.Length);
		file.Close ();

		loading_splash.SetActive (false);
		cam.SendMessage ("Loading", "tempory_user_mech", SendMessageOptions.DontRequireReceiver);

	}
	void RatingPluse(string name)
	{
		if (state == "main") {
			// can_rate is cleared and the current UTC time is saved as LastTime before the write,
			// so the limit holds even if the write fails. The new value is the cached rating plus
			// one, written to Names/<name>/rating.
			if (can_rate) {
				can_rate = false;
				PlayerPrefs.SetString ("LastTime", DateTime.UtcNow.ToBinary().ToString ());
				rate_child = names_data_base.Child (name + "/rating");
				Dictionary<string, object> loc_list = apparats_names [name] as Dictionary<string, object>;
				int rating = loc_list.ContainsKey ("rating") ? Convert.ToInt32 (loc_list ["rating"]) : 0;
				rating++;
				temp_rate_int = rating;
				// Finds the visible button whose name label matches, so its rating label can be
				// updated.
				foreach (Transform children in users_mechs_gui.transform.Find("scroll/buttons")) {
					if (children.Find ("name").GetComponent<Text> ().text == name) {
						temp_rate_text = children.Find ("rait").GetComponent<Text> ();
					}
				}

				// Here the value is written before the update handlers are attached. The label
				// changes at once, and RateUpdated sets it again on success.
				rate_child.SetValue (rating);
				temp_rate_text.text = temp_rate_int.ToString ();

				rate_child.OnUpdateSuccess += RateUpdated;
				rate_child.OnUpdateFailed += RateError;

			} else {
				state = "already_mess";
				already_rate_mess.SetActive (true);
			}
		}

	}

	void RatingMinus(string name)
	{
		if (state == "main") {
			if (can_rate) {
				can_rate = false;
				PlayerPrefs.SetString ("LastTime", DateTime.UtcNow.ToBinary().ToString ());
				rate_child = names_data_base.Child (name + "/rating");
				Dictionary<string, object> loc_list = apparats_names [name] as Dictionary<string, object>;
				int rating = loc_list.ContainsKey ("rating") ? Convert.ToInt32 (loc_list ["rating"]) : 0;
				// Unlike RatingPluse, the handlers are attached before the write, and the label
				// changes only when RateUpdated runs.
				rating--;
				temp_rate_int = rating;
				foreach (Transform children in users_mechs_gui.transform.Find("scroll/buttons")) {
					if (children.Find ("name").GetComponent<Text> ().text == name) {
						temp_rate_text = children.Find ("rait").GetComponent<Text> ();
					}
				}

				rate_child.OnUpdateSuccess += RateUpdated;
				rate_child.OnUpdateFailed += RateError;

				rate_child.SetValue (rating);


			} else {
				state = "already_mess";
				already_rate_mess.SetActive (true);
			}
		}

	}

	void RateUpdated(FirebaseCSharp.Firebase sender, DataSnapshot snapshot)
	{
		temp_rate_text.text = temp_rate_int.ToString ();
		rate_child.OnUpdateSuccess -= RateUpdated;
		rate_child.OnUpdateFailed -= RateError;
	}

	void RateError(FirebaseCSharp.Firebase sender, FirebaseError err)
	{
		// A failed vote hides the list and shows the connection error. can_rate and LastTime stay
		// as RatingPluse or RatingMinus set them.
		connect_error_window.SetActive(true);
		users_mechs_gui.SetActive (false);
		loading_splash.SetActive (false);

		rate_child.OnUpdateSuccess -= RateUpdated;
		rate_child.OnUpdateFailed -= RateError;
	}

	void CloseAlreadyMess()
	{
		if (state == "already_mess") {
			already_rate_mess.SetActive (false);
			state = "main";
		}

	}

	void CheckTime()
	{
		// With no LastTime stored, voting is allowed and the current time is saved. Otherwise the
		// stored UTC value is converted to local time and compared year, then month, then day.
		DateTime net_time = NtpTime ();
		if (!PlayerPrefs.HasKey ("LastTime")) {
			PlayerPrefs.SetString ("LastTime", DateTime.UtcNow.ToBinary().ToString ());
			can_rate = true;
		} else {
			long tempo_time = Convert.ToInt64 (PlayerPrefs.GetString ("LastTime"));
			last_time = DateTime.FromBinary (tempo_time).ToLocalTime ();
			// Example: last vote on day 28 of last month, and today is day 3. The month is lower,
			// so voting is allowed. A vote made earlier today leaves can_rate false.
			if (last_time.Year < net_time.Year) {
				can_rate = true;
			} else {
				if (last_time.Month < net_time.Month) {
					can_rate = true;
				} else {
					if (last_time.Day < net_time.Day) {
						can_rate = true;
					}
				}
			}

		}
	}

	/// <summary>
	/// Returns the device's local clock. CheckTime compares it with LastTime after ToLocalTime, so
	/// both sides use the same time zone.
	/// </summary>
	public static DateTime NtpTime() {
		return DateTime.Now;
	}

	public static DateTime LocalTime() {
		return DateTime.UtcNow;
	}

	void SetSenderName()
	{
		// The typed text is saved to PlayerPrefs even when it is empty. Only the in-memory
		// sender_name falls back to "constructor" plus a random number from 0 to 999999.
		sender_name = input_name.text;
		PlayerPrefs.SetString ("creator_name", sender_name);
		if (sender_name == string.Empty) {
			sender_name = "constructor" + UnityEngine.Random.Range (0, 1000000);
		}
	}

	void FocusInput()
	{
		if (PlayerPrefs.HasKey ("creator_name")) {
			input_name.text = PlayerPrefs.GetString ("creator_name");
		}
	}

	void SetMech(string mech_name)
	{
		temp_name = mech_name;
		StartCoroutine ("SetMechSplash");
	}

	IEnumerator SetMechSplash()
	{
		loading_splash.SetActive (true);
		yield return new WaitForSeconds (2);
		SetMechSet ();
	}

	void SetMechSet ()
	{
		// A shallow fetch tests whether Names already has this key without downloading its
		// subtree.
		FirebaseCSharp.Firebase mech_exist = names_data_base.Child(temp_name);
		mech_exist.OnFetchSuccess += CheckOk;
		mech_exist.OnFetchFailed += CheckError;
		StartCoroutine (FirebaseCSharp.Firebase.ToCoroutine (mech_exist.GetValue,FirebaseParam.Empty.Shallow()));
	}

	void CheckOk(FirebaseCSharp.Firebase sender, DataSnapshot snap)
	{
		// If the name is taken, the local .jpg and .gn are renamed with a random suffix and
		// SetMech runs again. This repeats, with a two-second splash each time, until a free name
		// is found.
		if (snap.RawJson.ToString () == "null") {
			SendMech ();
		} else {
			string add_name = UnityEngine.Random.Range (0, 1000000).ToString ();

			File.Move (Application.persistentDataPath + "/saves1/" + temp_name + ".jpg", Application.persistentDataPath + "/saves1/" + temp_name + add_name + ".jpg");
			File.Move (Application.persistentDataPath + "/saves1/" + temp_name + ".gn", Application.persistentDataPath + "/saves1/" + temp_name + add_name + ".gn");

			temp_name += add_name;

			SetMech (temp_name);
		}
	}

	void CheckError(FirebaseCSharp.Firebase sender, FirebaseError err)
	{
		print (err.Message);
		connect_error_window.SetActive (true);
		loading_splash.SetActive (false);
	}

	void SendMech()
	{
		// Both files are read and base64-encoded into fields, because SendIco and SendData run
		// later from callbacks. The entry starts with rating 1 and the local current time as a
		// ToBinary string.
		data = File.ReadAllBytes(Application.persistentDataPath + "/saves1/" + temp_name + ".gn");
		bytes_data = Convert.ToBase64String(data);

		ico = File.ReadAllBytes(Application.persistentDataPath + "/saves1/" + temp_name + ".jpg");
		icos = Convert.ToBase64String(ico);

		Dictionary<string, object> loc_list = new Dictionary<string, object>();
		loc_list.Add ("name", temp_name);
		loc_list.Add ("data_creation", DateTime.Now.ToBinary().ToString());
		loc_list.Add ("rating", 1);
		loc_list.Add ("creator_name", sender_name);
		FirebaseCSharp.Firebase temp_mech_name = names_data_base.Child (temp_name);
		temp_mech_name.OnUpdateSuccess += SendMechOk;
		temp_mech_name.OnUpdateFailed += MechError;
		temp_mech_name.SetValue (loc_list);

	}

	/// <summary>
	/// All three upload writes share this failure handler. It deletes the Names, Icos and Datas
	/// nodes for temp_name, so a partial upload is removed whichever step failed.
	/// </summary>
	void MechError(FirebaseCSharp.Firebase sender, FirebaseError err)
	{
		print (err.Message);
		loading_splash.SetActive(false);
		FirebaseCSharp.Firebase del_1 = names_data_base.Child(temp_name);
		StartCoroutine (FirebaseCSharp.Firebase.ToCoroutine (del_1.Delete));

		FirebaseCSharp.Firebase del_2 = icos_base.Child (temp_name);
		StartCoroutine (FirebaseCSharp.Firebase.ToCoroutine (del_2.Delete));

		FirebaseCSharp.Firebase del_3 = data_base.Child (temp_name);
		StartCoroutine (FirebaseCSharp.Firebase.ToCoroutine (del_3.Delete));

		connect_error_window.SetActive (true);
		loading_splash.SetActive (false);
	}

	void SendMechOk(FirebaseCSharp.Firebase sender, DataSnapshot snapshot)
	{
		// The splash is hidden after the first of three writes, while Icos and Datas are still
		// being written.
		loading_splash.SetActive (false);
		SendIco ();
	}

	void SendIco()
	{
		Dictionary<string, object> loc_list = new Dictionary<string, object>();
		loc_list.Add ("ico", icos);
		FirebaseCSharp.Firebase temp_ico_name = icos_base.Child (temp_name);
		temp_ico_name.OnUpdateSuccess += IcoOk;
		temp_ico_name.OnUpdateFailed += MechError;
		temp_ico_name.SetValue (loc_list);

	}

	void IcoOk(FirebaseCSharp.Firebase sender, DataSnapshot snapshot)
	{
		SendData ();
	}

	void SendData ()
	{
		Dictionary<string, object> loc_list = new Dictionary<string, object>();
		loc_list.Add ("data", bytes_data);
		FirebaseCSharp.Firebase temp_mechdata_name = data_base.Child (temp_name);
		temp_mechdata_name.OnUpdateSuccess += DataOk;
		temp_mechdata_name.OnUpdateFailed += MechError;
		temp_mechdata_name.SetValue (loc_list);
	}

	void DataOk(FirebaseCSharp.Firebase sender, DataSnapshot snapshot)
	{		
		print ("ok");
		loading_splash.SetActive (false);
		// Last step of the upload chain, reached only after the Datas write succeeds.
		sended.SetActive (true);
	}


	void OnDisable() {
		// Only the root handlers from Start are removed. Child references keep the handlers they
		// were given.
		firebase.OnFetchSuccess -= GetOKHandler;
		firebase.OnFetchFailed  -= GetFailHandler;
		firebase.OnUpdateSuccess -= SetOKHandler;
		firebase.OnUpdateFailed  -= SetFailHandler;
		firebase.OnPushSuccess -= PushOKHandler;
		firebase.OnPushFailed  -= PushFailHandler;

	}

	/// <summary>
	/// These empty handlers give Start and OnDisable their subscription targets on the root
	/// reference.
	/// </summary>
	void GetOKHandler(FirebaseCSharp.Firebase sender, DataSnapshot snapshot) {
	}

	void GetFailHandler(FirebaseCSharp.Firebase sender, FirebaseError err) {
	}

	void SetOKHandler(FirebaseCSharp.Firebase sender, DataSnapshot snapshot) {
	}

	void SetFailHandler(FirebaseCSharp.Firebase sender, FirebaseError err) {
	}

	void DelOKHandler(FirebaseCSharp.Firebase sender, DataSnapshot snapshot) {
	}

	void DelFailHandler(FirebaseCSharp.Firebase sender, FirebaseError err) {
	}

	void PushOKHandler(FirebaseCSharp.Firebase sender, DataSnapshot snapshot) {
	}

	void PushFailHandler(FirebaseCSharp.Firebase sender, FirebaseError err) {
	}

	void DoDebug(string str) {
	}
}
