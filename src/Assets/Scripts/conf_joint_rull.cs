/*
 * Drives one powered joint of an assembled machine. After a NewParent message, the "owheel" child
 * becomes its own Rigidbody, tied to the root body by a ConfigurableJoint that either spins about
 * its X axis or slides along it. Input messages set the going and going_back flags, Update turns
 * them into a target angle or offset, and FixedUpdate pushes the angle to the joint. Awake must
 * run before NewParent, because NewParent copies the limit and drive structs that Awake fills. An
 * optional timer alternates active and paused phases.
 */
using UnityEngine;
using System.Collections;

public class conf_joint_rull : MonoBehaviour {
	public float new_mass = 1f;
	public float speed = 50f;
	/// <summary>
	/// The "owheel" child that becomes the moving part; it is only set in NewParent.
	/// </summary>
	Transform shtok;
	Rigidbody body;
	public ConfigurableJoint joint;
	/// <summary>
	/// Target rotation that Update writes and FixedUpdate applies; it stays identity until the
	/// first Update in rotation mode.
	/// </summary>
	Quaternion rot;
	/// <summary>
	/// Accumulated target: degrees in rotation mode, or an X offset in linear mode; it starts at 0.
	/// </summary>
	float angle;
	float temp_speed;
	public Vector3 axies;
	public bool is_free;
	public bool is_linear;
	public float ang_speed = 7f;
	public float linear_spring = Mathf.Infinity;
	public float linear_dump = Mathf.Infinity;
	public float linear_maxforce = Mathf.Infinity;
	public float linear_limit = 3.9f;
	public JointDrive linear_drive;
	public SoftJointLimit linear_limit_soft;
	public bool use_limit;
	public float min_limit_limit = 0f;
	public float min_limit_bounse = 0f;
	public float min_limit_distanse = Mathf.Infinity;
	public SoftJointLimit min_limit;
	public float max_limit_limit = 0f;
	public float max_limit_bounse = 0f;
	public float max_limit_distanse = Mathf.Infinity;
	public SoftJointLimit max_limit;
	public float pos_spring = Mathf.Infinity;
	public float pos_damp = Mathf.Infinity;
	public float max_force = Mathf.Infinity;
	public JointDrive drive;
	public float inf = Mathf.Infinity;
	SoftJointLimitSpring spring;
	Transform root_transform;
	bool game;
	Rigidbody root_body;
	Transform tbody;
	Transform real_parent;
	public bool need_invert;
	public bool is_fun;
	public bool is_wheel;
	/// <summary>
	/// Direction name chosen by Checkdirection; Update maps left, fwd and up to +speed, and right,
	/// back and down to -speed.
	/// </summary>
	public string invert = "left";
	private bool custon_control;
	/// <summary>
	/// Timer state: can_do gates Update, doing turns the timer on, delay marks the paused phase,
	/// and cur_sec counts seconds in the current phase.
	/// </summary>
	private bool can_do = true;
	private bool going;
	private bool going_back;
	private bool turning_left;
	private bool turning_right;
	Vector3 prev_euler;
	public bool doing;
	private bool delay;
	public float doing_time;
	public float delay_time;
	private float cur_sec;

	/// <summary>
	/// The limit and drive structs are filled only here, so later edits to the public floats do not
	/// reach them.
	/// </summary>
	void Awake(){
		root_transform = GameObject.FindGameObjectWithTag ("Player").transform;
		tbody = transform.Find ("Cube");
		min_limit.limit = min_limit_limit;
		min_limit.bounciness = min_limit_bounse;
		min_limit.contactDistance = min_limit_distanse;

		max_limit.limit = max_limit_limit;
		max_limit.bounciness = max_limit_bounse;
		max_limit.contactDistance = max_limit_distanse;

		drive.positionSpring = pos_spring;
		drive.positionDamper = pos_damp;
		drive.maximumForce = max_force;

		StartCoroutine ("Checkdirection");
	}

	/// <summary>
	/// After one second, classifies transform.forward by any component of size at least 0.5; the
	/// checks run x, z, y, so a later match overwrites an earlier one. If nothing matches, invert
	/// keeps its value. need_invert flips the +x, -z and -y cases: forward (1,0,0) gives "right"
	/// (-speed), but "left" (+speed) with need_invert.
	/// </summary>
	IEnumerator Checkdirection(){
		yield return new WaitForSeconds(1f);

		if (transform.forward.x <= -0.5f) {
			invert = "left";
		}
		if (transform.forward.x >= 0.5f) {
			if (!need_invert) {
				invert = "right";
			} else {
				invert = "left";
			}
		}
		if (transform.forward.z >= 0.5f) {
			invert = "fwd";
		}
		if (transform.forward.z <= -0.5f) {
			if (!need_invert) {
				invert = "back";
			} else {
				invert = "fwd";
			}
		}
		if (transform.forward.y >= 0.5f) {
			invert = "up";
		}
		if (transform.forward.y <= -0.5f) {
			if (!need_invert) {
				invert = "down";
			} else {
				invert = "up";
			}
		}
	}

	/// <summary>
	/// If a joint exists, removes it and this object; otherwise it does nothing.
	/// </summary>
	void NewConnectedBody(Rigidbody new_body){
		if (joint != null) {
			Destroy(joint);
			Destroy(gameObject);
		}
	}

	void NewParent(){
		// owheel is detached before this object is reparented, so it does not move with it;
		// real_parent and root_body are read before SetParent.
		shtok = transform.Find ("owheel");
		shtok.transform.SetParent (null);
		real_parent = transform.parent;
		real_parent.SendMessage ("HaveWheel",gameObject,SendMessageOptions.DontRequireReceiver);
		root_body = transform.root.GetComponent<Rigidbody> ();
		transform.SetParent (root_transform);
		prev_euler = shtok.transform.localEulerAngles;
		if (tbody != null) {
			tbody.SetParent (root_body.transform);
		}
		shtok.transform.rotation = transform.rotation;
		// An existing body or joint is reused, so a repeated call reconfigures it instead of
		// adding a second one.
		if (body == null) {
			body = shtok.gameObject.AddComponent<Rigidbody> ();
		}
		body.interpolation = RigidbodyInterpolation.Interpolate;
		body.BroadcastMessage ("NewParent", SendMessageOptions.DontRequireReceiver);
		// Caps the spin rate, in radians per second.
		body.maxAngularVelocity = ang_speed;
		if (joint == null) {
			joint = shtok.gameObject.AddComponent<ConfigurableJoint> ();
		}
		joint.connectedBody = root_body;
		joint.anchor = Vector3.zero;
		joint.axis = axies;
		joint.enableCollision = true;
		// Rotation mode frees only angular X; linear mode frees only X translation.
		if (!is_linear) {
			if (use_limit) {
				joint.angularXMotion = ConfigurableJointMotion.Limited;
			} else {
				joint.angularXMotion = ConfigurableJointMotion.Free;
			}
			joint.xMotion = ConfigurableJointMotion.Locked;
		}
		else{
			joint.xMotion = ConfigurableJointMotion.Free;
			joint.angularXMotion = ConfigurableJointMotion.Locked;
		}

		joint.angularYMotion = ConfigurableJointMotion.Locked;
		joint.angularZMotion = ConfigurableJointMotion.Locked;
		// Infinite spring and damper make the angular limits hard stops.
		spring.spring = inf;
		spring.damper = inf;
		joint.angularXLimitSpring = spring;
		joint.angularYZLimitSpring = spring;
		joint.yMotion = ConfigurableJointMotion.Locked;
		joint.zMotion = ConfigurableJointMotion.Locked;
		if (!is_linear) {
			joint.lowAngularXLimit = min_limit;
			joint.highAngularXLimit = max_limit;
			// Free joints get no drive, and FixedUpdate skips them too, so only outside forces
			// turn them.
			if (!is_free){
				joint.angularXDrive = drive;
			}
		}
		else{
			linear_drive.positionSpring = linear_spring;
			linear_drive.positionDamper = linear_dump;
			linear_drive.maximumForce = linear_maxforce;
			joint.xDrive = linear_drive;
			linear_limit_soft.limit = linear_limit;
			linear_limit_soft.bounciness = 0f;
			linear_limit_soft.contactDistance = 0f;
			joint.linearLimit = linear_limit_soft;
		}
		body.WakeUp ();	
		body.SendMessage ("GetBody", SendMessageOptions.DontRequireReceiver);
		// Enables Update.
		game = true;
	}
	// Update is called once per frame
	void Update () {
		if (game) {
			if (body != null) {
				// During a paused phase the angle is frozen.
				if (can_do) {
					if (invert == "left") {
						temp_speed = speed;
					}
					if (invert == "right") {
						temp_speed = -speed;
					}
					if (invert == "fwd") {
						temp_speed = speed;
					}
					if (invert == "back") {
						temp_speed = -speed;
					}
					if (invert == "up") {
						temp_speed = speed;
					}
					if (invert == "down") {
						temp_speed = -speed;
					}
					// If both flags are set, the two steps cancel. With speed 50 and "right",
					// temp_speed is -50; holding go at 0.02 s per frame lowers angle by 1 each
					// frame.
					if (going) {
						angle += temp_speed * Time.deltaTime;
					}
					if (going_back) {
						angle -= temp_speed * Time.deltaTime;
					}
					if (!is_linear) {
						// At ±360 the angle resets to 0, so 361 becomes 0.
						if (angle > 360f) {
							angle = 0f;
						}
						if (angle < -360f) {
							angle = 0f;
						}
					} else {
						if (angle > linear_limit) {
							angle = linear_limit;
						}
						if (angle < -linear_limit) {
							angle = -linear_limit;
						}
					}
			
					// These clamps run after the wrap or linear clamp, in both modes.
					if (use_limit) {
						if (angle < min_limit_limit) {
							angle = min_limit_limit;
						}
						if (angle > max_limit_limit) {
							angle = max_limit_limit;
						}
					}
					if (!is_linear) {
						rot = Quaternion.Euler (angle, 0f, 0f);
					}
					else{
						// Linear mode writes the target directly here; rotation mode leaves rot
						// for FixedUpdate.
						joint.targetPosition = new Vector3(angle,0f,0f);
					}
				}
			} 
			else {
				Destroy(gameObject);
			}
			// True once the former parent has been destroyed.
			if (real_parent == null) {
				print ("Detroy real parent");
				Destroy(joint);
				Destroy(gameObject);
			}
			// SendDelay((2, 0.5)) gives 0.5 s active, then 2 s paused, repeating; a doing_time of
			// 0 never starts a pause from the active phase.
			if (doing) {
				cur_sec += Time.deltaTime;
				if (delay) {
					if (cur_sec >= delay_time) {
						cur_sec = 0f;
						delay = false;
						can_do = true;
					}
				}else{
					if (doing_time != 0f)
					if (cur_sec >= doing_time) {
						cur_sec = 0f;
						delay = true;
						can_do = false;
					}
				}
			}
		}
	}

	void FixedUpdate () {
		if (body != null) {
			if (!is_free) {
				// Wakes the body each physics step, so sleep does not stop the drive.
				body.WakeUp ();	
				joint.targetRotation = rot;
				joint.targetAngularVelocity = new Vector3 (1f, 0f, 0f);
			}
		}
	}

	/// <summary>
	/// x is the pause length and y is the active length.
	/// </summary>
	void SendDelay(Vector2 del){
		doing = true;
		delay_time = del.x;
		doing_time = del.y;
	}

	void go(bool b){
		// Only wheels outside fun, linear or custom mode react; the message is still forwarded to
		// body's children. Releasing sets delay, which starts a pause if the timer is on.
		if (is_wheel && !is_fun && !is_linear && !custon_control) {
			going = b;
			if (!b) {
				delay = true;
			}
		}
		body.BroadcastMessage ("go_fwd", b, SendMessageOptions.DontRequireReceiver);
	}

	void go_back(bool b){
		if (is_wheel && !is_fun && !is_linear && !custon_control) {
			going_back = b;
			if (!b) {
				delay = true;
			}
		}
		body.BroadcastMessage ("going_back", b, SendMessageOptions.DontRequireReceiver);
	}

	void turnleft(bool l){
		body.BroadcastMessage ("go_left", l, SendMessageOptions.DontRequireReceiver);
		// Non-wheel parts use left and right as forward and back drive.
		if (!is_wheel && !is_fun && !custon_control) {
			going = l;
			if (!l) {
				delay = true;
			}
		}
	}

	void turnright(bool r){
		body.BroadcastMessage ("go_right", r, SendMessageOptions.DontRequireReceiver);
		if (!is_wheel && !is_fun && !custon_control) {
			going_back = r;
			if (!r) {
				delay = true;
			}
		}
	}

	void fun_up(bool r){
		if (is_fun && !custon_control) {
			going = r;
			if (!r) {
				delay = true;
			}
		}
	}

	void fun_down(bool r){
		if (is_fun && !custon_control) {
			going_back = r;
			if (!r) {
				delay = true;
			}
		}
	}

	/// <summary>
	/// While custom control is on, the normal input handlers leave the flags alone and custom_go
	/// drives instead.
	/// </summary>
	void custom(bool b){
		custon_control = b;
		if (!b) {
			delay = true;
		}
	}

	/// <summary>
	/// 0 clears both flags, 1 sets going and -1 sets going_back without clearing the other; other
	/// values are ignored.
	/// </summary>
	void custom_go(int b){
		if (b == 0) {
			going = false;
			going_back = false;
			delay = true;
		}
		if (b == 1) {
			going = true;
		}
		if (b == -1) {
			going_back = true;
		}
	}
}
