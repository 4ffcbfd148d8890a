/*
 * Moves this pivot toward target and orbits the child camera around it. Angle holds the pivot's
 * Euler rotation and dist the camera's local offset. In the editor, right-drag rotates and scroll
 * zooms; on devices, one finger rotates and a two-finger pinch zooms. Input is ignored when can is
 * false or click_tester on the constructor object reports down. NewTarget, StartGame and
 * GetNextBall switch the target, and FindNewTarget replaces a destroyed one.
 */
using UnityEngine;

public class orbit_camera : MonoBehaviour {
	public Transform target;
	Transform cam;
	float cursor_value;
	public Vector3 dist;
	Vector3 prew_touch;
	public Vector3 angle;
	public float speed_rot ;
	float first_dist;
	public float min_dist = 3;
	public float max_dist = 20;

	public float max_angle = 80;
	public float min_angle = -40;
	public float zoom_speed = 1;
	GameObject constructor_gui;
	Vector3 move_dir;
	Vector3 cur_pos;
	Vector3 prev_pos;
	public float speed=20;
	public bool can = true;
	int fingers_num;
	RaycastHit hit;
	int cur_ball;
	GameObject[] all_balls;
	Vector3 last_pos;
	bool can_down = true;
	// Use this for initialization
	void Awake () {
		constructor_gui = GameObject.FindGameObjectWithTag ("constructor");
		target = GameObject.FindGameObjectWithTag ("ball").transform;
		// A child named camera and objects tagged constructor and ball must exist at Awake.
		cam = transform.Find ("camera");
	}
	//меняет цель
	void NewTarget(Transform t){
		last_pos = t.position;
		target = t;
	}
	//Это нужно для того, чтобы плавно перейти после установки
	void StartGame(){
		speed = 1;
		all_balls = GameObject.FindGameObjectsWithTag ("ball");
		target = all_balls [0].transform;
	}
	// Update is called once per frame
	void Update () {		

		if (target != null) {
			// This moves a fraction speed*deltaTime of the gap each frame: at 50 fps, speed 20
			// covers 40% and StartGame's speed 1 covers 2%.
			transform.position = Vector3.Lerp (transform.position, target.transform.position, speed * Time.deltaTime);
			// This is the camera's velocity, and the raycast below probes along it.
			move_dir = (cam.position - prev_pos) / Time.deltaTime;		
			prev_pos = cam.position;
			if (Application.isEditor) {
				if (can && !constructor_gui.GetComponent<click_tester> ().down ) {
					if (Input.GetMouseButton (1)) {
						cursor_value = Input.GetAxis ("Mouse Y") * speed_rot;						
						if (can_down) {
							angle.x += cursor_value;
						}
						angle.y += Input.GetAxis ("Mouse X") * speed_rot;
					}
					dist.z -= Input.mouseScrollDelta.y;
				}
			}else{
				if (can && !constructor_gui.GetComponent<click_tester> ().down) {
					if (Input.touchCount == 1) {
						angle.x += (Input.GetTouch (0).deltaPosition.y*speed_rot / 2);
						angle.y += (Input.GetTouch (0).deltaPosition.x*speed_rot / 2);
					}
					if (Input.touchCount == 2) {
						// Fingers closer than last frame raise dist.z, and farther apart lower it,
						// at zoom_speed per second. On the first two-finger frame, first_dist
						// holds an older value.
						if (first_dist > Vector2.Distance (Input.GetTouch (0).position, Input.GetTouch (1).position)) {
							dist.z += Time.deltaTime * zoom_speed;
						}
						if (first_dist < Vector2.Distance (Input.GetTouch (0).position, Input.GetTouch (1).position)) {
							dist.z -= Time.deltaTime * zoom_speed;
						}
						first_dist = Vector2.Distance (Input.GetTouch (0).position, Input.GetTouch (1).position);
					}		
				}
			}
			// If the camera heads within 3 units of a surface whose normal points upward, angle.x
			// drops by 1 each frame and upward-tilt input is blocked.
			if (Physics.Raycast (cam.position, move_dir.normalized, out hit, 3)) {
				if (hit.normal.y > 0.1f) {
					angle.x -=1;
					can_down = false;
				} else {
					can_down = true;
				}
			} else {
				can_down = true;

			}
			// Pitch is clamped between -40 and 80 and distance between 3 and 20 by default.
			if (angle.x > max_angle) {
				angle.x = max_angle;
			}
			if (angle.x < min_angle) {
				angle.x = min_angle;
			}
			transform.eulerAngles = angle;
			if (dist.z > max_dist) {
				dist.z = max_dist;
			}
			if (dist.z < min_dist) {
				dist.z = min_dist;
			}
			cam.localPosition = dist;
		} else {
			FindNewTarget ();
		}
	}
	//если цель уничтожена, то ищет новую цель поблизости
	void FindNewTarget(){
		// This searches 5 units around last_pos, which only NewTarget sets, and takes the first
		// collider's transform of any kind. If nothing is found, target stays null and the search
		// repeats next frame.
		Collider[] search = Physics.OverlapSphere (last_pos, 5);
		if (search.Length > 0) {
			target = search [0].transform;
		} else if (GameObject.FindGameObjectWithTag ("ball") != null) {
			target = GameObject.FindGameObjectWithTag ("ball").transform;
		}
	}
	//вызывается по нажатии кнопки получить новый объект
	void GetNextBall(){
		cur_ball++;
		// All_balls is filled only by StartGame, which must run first.
		if (cur_ball == all_balls.Length) {
			cur_ball = 0;
		}
		target = all_balls [cur_ball].transform;
	}
	/// <summary>
	/// This keeps a press counter. A false call makes it -1 and disables orbiting; the matching
	/// true call returns it to 0 and re-enables it. Values past 2 or -2 reset to 1 or -1.
	/// </summary>
	public void can_orbit(bool c){
		if (c) {
			fingers_num++;
		} else {
			fingers_num--;
		}
		if (fingers_num > 2) {
			fingers_num = 1;
		}
		if (fingers_num < -2) {
			fingers_num = -1;
		}
		if (c && fingers_num == 0) {
			can = true;
		}
		if (!c) {
			can = false;
		}
	}
}
