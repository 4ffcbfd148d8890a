/*
 * Binds a set of chosen parts of the "Player" machine, such as wheels and weapons, to one
 * on-screen button. While the button is held, each target gets custom_go with its own direction,
 * and on release it gets 0. In delete mode a press unmarks the parts and removes the button. The
 * editor drives setup through SendMessage: AddObj picks parts, RotIndicator records their indices
 * and spawns direction indicators, ChangeRot flips a direction, and CreateEnd or CancelCreate
 * finishes. LoadObjects rebuilds a saved button from indices. Most setup messages end by sending
 * DisableGameGui to the main camera.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class custom_button : MonoBehaviour {
	
	/// <summary>
	/// Chosen parts. Their list position is the index shared with objs_indexis, directs and
	/// indicators.
	/// </summary>
	public List<GameObject> objs = new List<GameObject>();
	/// <summary>
	/// Objects that receive custom_go. For wheels this is the part's parent, and for weapons it is
	/// the part itself. buttonpress pairs root_objs[i] with directs[i].
	/// </summary>
	public List<GameObject> root_objs = new List<GameObject>();
	public int[] directs;
	public Color start_color;
	/// <summary>
	/// Position of each part in the array Player.GetComponentsInChildren&lt;Transform&gt;()
	/// returns, with the Player itself at 0. The indices find the same parts again only while that
	/// hierarchy order stays the same.
	/// </summary>
	public int[] objs_indexis;
	public int objs_count;
	private GameObject cam;
	public GameObject rot_dir_ind;
	public GameObject force_indic;
	public Texture forward_ind;
	public Texture back_ind;
	public Texture force_ind_left;
	public Texture force_ind_right;
	private GameObject indic;
	/// <summary>
	/// Filled in RotIndicator order, so ChangeRot can reach a part's indicator by its objs index.
	/// Weapons add null to keep that alignment.
	/// </summary>
	List<GameObject> indicators  = new List<GameObject>();
	private bool  delet_mode;
	public int ico_index;
	public Sprite[] icos;

	void Awake ()
	{

		cam = GameObject.FindGameObjectWithTag ("MainCamera");

	}
	void Update () {
		
	}
	/// <summary>
	/// index must be a valid position in icos, and a child named "ico" with an Image must exist.
	/// </summary>
	void SetIco(int index)
	{
		ico_index = index;
 		transform.Find ("ico").GetComponent<Image> ().sprite = icos [index];
	}

	/// <summary>
	/// In normal mode each non-null target gets its signed direction. In delete mode the parts'
	/// parents get custom false and the button destroys itself.
	/// </summary>
	public void buttonpress ()
	{
		
		if (!delet_mode) {

			for (int i = 0; i < root_objs.Count; i++) {
				if (root_objs [i] != null)
				{
					
					root_objs [i].SendMessage ("custom_go", directs[i], SendMessageOptions.DontRequireReceiver);
				}
			}

		} else {


			foreach (GameObject obj in objs) {
				if (obj != null) {
					
					obj.transform.parent.SendMessage ("custom", false, SendMessageOptions.DontRequireReceiver);
				}

			}
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// Undoes a half-made button. It removes indicators, unmarks the parts, restores their colour
	/// and the colour of any sibling "Cube", then destroys itself.
	/// </summary>
	void CancelCreate ()
	{
		foreach (GameObject indic in indicators)
		{
			Destroy (indic);
		}
		indicators.Clear ();
		foreach (GameObject obj in objs) {
			if (obj != null) {
				
				obj.transform.parent.SendMessage ("custom", false, SendMessageOptions.DontRequireReceiver);
				obj.GetComponent<Renderer> ().material.color = start_color;
				if (obj.transform.parent.Find ("Cube") != null) {
					obj.transform.parent.Find ("Cube").GetComponent<Renderer> ().material.color = start_color;
				}
			}
		}
		Debug.Log ("disable gam egui");
		cam.SendMessage ("DisableGameGui", SendMessageOptions.DontRequireReceiver);
		Destroy (gameObject);

	}

	/// <summary>
	/// Sends 0 to the same targets buttonpress drives, which ends the held action.
	/// </summary>
	public void buttonup()
	{
		

		for (int i = 0; i < root_objs.Count; i++) {
			if (root_objs [i] != null) {
				
				root_objs [i].SendMessage ("custom_go", 0, SendMessageOptions.DontRequireReceiver);
			}
		}
	}


	void SendCustom ()
	{
		Debug.Log ("SendCustom");
	}

	void DeleteMode(bool d)
	{
		delet_mode = d;

	}
	/// <summary>
	/// Refreshes the saved indices after the hierarchy changes. The array is not resized, so it
	/// must already hold objs.Count entries.
	/// </summary>
	void ReCheckIndexis()
	{

		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		Transform[] all_trans = player.GetComponentsInChildren <Transform> ();
		foreach (GameObject obj in objs)
		{
			
			for (int i =0; i < all_trans.Length; i++)
			{
				
				if (all_trans [i].gameObject == obj) {
					// IndexOf gives the first match, and AddObj keeps objs free of duplicates.
					objs_indexis [objs.IndexOf (obj)] = i;
					
				}
			}

		}
		cam.SendMessage ("DisableGameGui", SendMessageOptions.DontRequireReceiver);
	}
	/// <summary>
	/// Reallocates objs_indexis and directs to objs.Count, dropping earlier directions. Entries
	/// that no branch below sets stay 0, so that part gets the same value on press as on release.
	/// </summary>
	void RotIndicator()
	{
		objs_indexis = new int[objs.Count];
		directs = new int[objs.Count];
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		Transform[] all_trans = player.GetComponentsInChildren <Transform> ();
		foreach (GameObject obj in objs)
		{

			for (int i =0; i < all_trans.Length; i++)
			{

				if (all_trans [i].gameObject == obj) {
					objs_indexis [objs.IndexOf (obj)] = i;

				}
			}
			if (obj.tag == "wheel") {
				obj.transform.parent.SendMessage ("custom", true, SendMessageOptions.DontRequireReceiver);
			}
			if (obj.tag == "fire_weapon") {
				obj.SendMessage ("custom", true, SendMessageOptions.DontRequireReceiver);
			}
			// Rotating joints get a rotation indicator turned to face the joint axis. Its offset
			// depends on the parent's name. For example, wheel_big_m fails the wheel_big test,
			// gets 0.35, then adds 1, ending 1.35 along local z.
			if (obj.name == "owheel") {
				if (!obj.transform.parent.GetComponent<conf_joint_rull> ().is_linear) {
					

					indic = Instantiate (rot_dir_ind, obj.transform.position, obj.transform.rotation);
					indicators.Add (indic);
					if (obj.transform.parent.GetComponent<conf_joint_rull> ().axies == Vector3.forward) {
						indic.transform.Find ("ind").rotation = Quaternion.LookRotation (obj.transform.forward);

						if (obj.transform.parent.name == "wheel_big") {
							indic.transform.Find ("ind").localPosition += new Vector3 (0, 0, 0.8f);
						} else {
							indic.transform.Find ("ind").localPosition += new Vector3 (0, 0, 0.35f);
						}

						if (obj.transform.parent.name == "wheel_big_m") {
							indic.transform.Find ("ind").localPosition += new Vector3 (0, 0, 1f);
						}

					}
					if (obj.transform.parent.GetComponent<conf_joint_rull> ().axies == Vector3.up) {
						indic.transform.Find ("ind").rotation = Quaternion.LookRotation (obj.transform.up);
						indic.transform.Find ("ind").localPosition += new Vector3 (0, 0.35f, 0);
					}



					// fwd, back, left and right give -1, while up and down give +1. Any other
					// invert value leaves the direction at 0.
					if (obj.transform.parent.GetComponent<conf_joint_rull> ().invert == "fwd") {
						indic.transform.Find ("ind").GetComponent<Renderer> ().material.mainTexture = back_ind;
						directs [objs.IndexOf (obj)] = -1;
					}
					if (obj.transform.parent.GetComponent<conf_joint_rull> ().invert == "back") {
						indic.transform.Find ("ind").GetComponent<Renderer> ().material.mainTexture = forward_ind;
						directs [objs.IndexOf (obj)] = -1;
					}

					if (obj.transform.parent.GetComponent<conf_joint_rull> ().invert == "left") {
						indic.transform.Find ("ind").GetComponent<Renderer> ().material.mainTexture = back_ind;
						directs [objs.IndexOf (obj)] = -1;
					}
					if (obj.transform.parent.GetComponent<conf_joint_rull> ().invert == "right") {
						indic.transform.Find ("ind").GetComponent<Renderer> ().material.mainTexture = forward_ind;
						directs [objs.IndexOf (obj)] = -1;
					}
					if (obj.transform.parent.GetComponent<conf_joint_rull> ().invert == "up") {
						indic.transform.Find ("ind").GetComponent<Renderer> ().material.mainTexture = forward_ind;
						directs [objs.IndexOf (obj)] = 1;
					}
					if (obj.transform.parent.GetComponent<conf_joint_rull> ().invert == "down") {
						indic.transform.Find ("ind").GetComponent<Renderer> ().material.mainTexture = back_ind;
						directs [objs.IndexOf (obj)] = 1;
					}

				} else {
					// Linear joints get a force indicator that starts on the right texture with
					// direction +1.
					indic = Instantiate (force_indic, obj.transform.position, obj.transform.rotation);
					indicators.Add (indic);
					indic.transform.Find ("ind").GetComponent<Renderer> ().material.mainTexture = force_ind_right;
					indic.transform.Find ("ind").localPosition += new Vector3 (0, 0.3f, 0.12f);
					directs [objs.IndexOf (obj)] = 1;

				}
			} else if (obj.name == "turbina") {
				indic = Instantiate (force_indic, obj.transform.position, obj.transform.rotation);
				indicators.Add (indic);
				indic.transform.Find ("ind").GetComponent<Renderer> ().material.mainTexture = force_ind_left;
				// An underwater motor's indicator is moved sideways by 1.78 and turned 90° about
				// y.
				if (obj.transform.parent.name!="underwater_motor") {
					indic.transform.Find ("ind").localPosition += new Vector3 (0, 0, 1f);
				} else {
					indic.transform.Find ("ind").localPosition += new Vector3 (1.78f, 0, 1f);
					indic.transform.Find ("ind").localEulerAngles = new Vector3 (0, 90, 0);
				}
				directs [objs.IndexOf (obj)] = 1;

			}
			// Weapons have no indicator here, but the null entry keeps indicators aligned with
			// objs.
			if (obj.tag == "fire_weapon")
			{
				directs [objs.IndexOf (obj)] = 1;
				indicators.Add (null);
			}
		}


		cam.SendMessage ("DisableGameGui", SendMessageOptions.DontRequireReceiver);

	}
	/// <summary>
	/// Rebuilds objs and root_objs from saved objs_indexis. Both lists are pre-filled with nulls so
	/// slot o can be written directly. For example, indices {3,7} put all_trans[3] in slot 0 and
	/// all_trans[7] in slot 1. Parts tagged neither wheel nor fire_weapon keep a null target.
	/// </summary>
	void LoadObjects ()
	{
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		Transform[] all_trans = player.GetComponentsInChildren <Transform> ();
		objs = new List<GameObject> (new GameObject[objs_indexis.Length]);
		root_objs = new List<GameObject> (new GameObject[objs_indexis.Length]);
		for (int i =0; i < all_trans.Length; i++)
		{
			for (int o =0; o < objs_indexis.Length; o++)
			{
				if (objs_indexis [o] == i) {
					objs [o] = all_trans [i].gameObject;
					if (all_trans [i].tag == "wheel") {
						root_objs [o] = all_trans [i].parent.gameObject;
					}
					if (all_trans [i].tag == "fire_weapon") {
						root_objs [o] = all_trans [i].gameObject;
					}
					if (all_trans [i].tag == "wheel") {
						all_trans [i].parent.SendMessage ("custom", true, SendMessageOptions.DontRequireReceiver);
					}
					if (all_trans [i].tag == "fire_weapon") {
						all_trans [i].SendMessage ("custom", true, SendMessageOptions.DontRequireReceiver);
					}
				}
			}

		}
		SetIco (ico_index);
		cam.SendMessage ("DisableGameGui", SendMessageOptions.DontRequireReceiver);
	}
	/// <summary>
	/// Finds obj, swaps its indicator between the two textures of its kind, and flips the sign. A
	/// direction of 1 becomes -1, and -1 or 0 becomes 1.
	/// </summary>
	void ChangeRot(GameObject obj)
	{
		for (int i = 0; i < objs.Count; i++)
		{
			if (objs [i] == obj) {
				if (!obj.transform.parent.GetComponent<conf_joint_rull> ().is_linear) {
					if (indicators [i].transform.Find ("ind").GetComponent<Renderer> ().material.mainTexture == back_ind) {
						indicators [i].transform.Find ("ind").GetComponent<Renderer> ().material.mainTexture = forward_ind;
						if (directs [i] == 1) {
							directs [i] = -1;

						} else {
							directs [i] = 1;

						}
					} else {
						indicators [i].transform.Find ("ind").GetComponent<Renderer> ().material.mainTexture = back_ind;
						if (directs [i] == 1) {
							directs [i] = -1;

						} else {
							directs [i] = 1;

						}

					}
				} else {
					if (indicators [i].transform.Find ("ind").GetComponent<Renderer> ().material.mainTexture == force_ind_right) {
						indicators [i].transform.Find ("ind").GetComponent<Renderer> ().material.mainTexture = force_ind_left;
						if (directs [i] == 1) {
							directs [i] = -1;

						} else {
							directs [i] = 1;

						}
					} else {
						indicators [i].transform.Find ("ind").GetComponent<Renderer> ().material.mainTexture = force_ind_right;
						if (directs [i] == 1) {
							directs [i] = -1;

						} else {
							directs [i] = 1;

						}

					}
				}
				Debug.Log ("Direct changet to " + directs [i]);

			}

		}
		cam.SendMessage ("DisableGameGui", SendMessageOptions.DontRequireReceiver);
	}


	/// <summary>
	/// Ends creation by removing indicators and restoring colours. Unlike CancelCreate, it keeps
	/// the selection, the custom marks and the button.
	/// </summary>
	void CreateEnd ()
	{
		foreach (GameObject indic in indicators)
		{
			Destroy (indic);
		}
		indicators.Clear ();
		foreach (GameObject obj in objs) {
			obj.GetComponent<Renderer> ().material.color = start_color;
			if (obj.transform.parent.Find ("Cube") != null) {
				obj.transform.parent.Find ("Cube").GetComponent<Renderer> ().material.color = start_color;
			}
		}
		cam.SendMessage ("DisableGameGui", SendMessageOptions.DontRequireReceiver);

	}
	/// <summary>
	/// Acts as a toggle: picking a chosen part again deselects it. Every part still chosen is then
	/// painted green.
	/// </summary>
	void AddObj (GameObject obj)
	{
	
		Debug.Log (obj.name);
		if (objs.Contains (obj)) {
			
			Debug.Log (obj.name + "exist");
			// Removing restores start_color, which holds the colour of the last part added rather
			// than this part's own.
			objs_count--;
			obj.GetComponent<Renderer> ().material.color = start_color;
			if (obj.transform.parent.Find ("Cube") != null) {
				obj.transform.parent.Find ("Cube").GetComponent<Renderer> ().material.color = start_color;
			}
			objs.Remove (obj);
			if (obj.tag == "fire_weapon") {
				root_objs.Remove (obj);
			} else {
				// List.Remove drops only the first matching parent. If two chosen wheels share one
				// parent, the second entry stays.
				root_objs.Remove (obj.transform.parent.gameObject); 
			}
		} else {
			start_color = obj.GetComponent<Renderer> ().material.color;
			objs.Add (obj);
			objs_count++;
			if (obj.tag == "wheel") {
				Debug.Log ("if Untagged");
				root_objs.Add (obj.transform.parent.gameObject); 
			}
			if (obj.tag == "fire_weapon") {
				root_objs.Add (obj); 
			}
		}
		foreach (GameObject ob in objs)
		{
			ob.GetComponent<Renderer> ().material.color = Color.green;
			if (ob.transform.parent.Find ("Cube") != null) {
				ob.transform.parent.Find ("Cube").GetComponent<Renderer> ().material.color = Color.green;
			}
		}
		Debug.Log (objs.Count);
		cam.SendMessage ("DisableGameGui", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Paints every chosen part and its sibling "Cube" green again, to show the selection.
	/// </summary>
	void ShowObjs ()
	{
		foreach (GameObject obj in objs)
		{
			obj.GetComponent<Renderer> ().material.color = Color.green;
			if (obj.transform.parent.Find ("Cube") != null) {
				obj.transform.parent.Find ("Cube").GetComponent<Renderer> ().material.color = Color.green;
			}
		}
		cam.SendMessage ("DisableGameGui", SendMessageOptions.DontRequireReceiver);
	}
	/// <summary>
	/// Removes the part from objs only. root_objs, objs_indexis and directs keep their old entries.
	/// </summary>
	void RemoveObj (GameObject obj)
	{
		objs.Remove (obj);

	}
}
