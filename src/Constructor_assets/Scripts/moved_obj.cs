/*
 * Plays a keyframed z rotation on the child shtock rigidbody. NewParent records the body's current
 * Euler angles and calls RenewArray. RenewArray copies keys, may append a closing key, and sets
 * start. From then on, Update waits for the current key's time, snaps to its value, and moves to
 * the next key, wrapping to the first. Between keys, the body is lerped toward that key's z angle.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class moved_obj : MonoBehaviour {
	Animation anim;
	TangentMode mode = TangentMode.Linear;
	public bool rotation;
	public List<MovedKey> keys = new List<MovedKey>(0);
	public float  max_value;
	float old_time;
	float old_value;
	Quaternion rot;
	float speed;
	float timer;
	bool start;
	int cur_point;
	Rigidbody body;
	Quaternion rot_q;
	Vector3 start_euler;
	float move_value;

	void Awake(){
		// A child named shtock with a Rigidbody must exist.
		body = transform.Find ("shtock").GetComponent<Rigidbody> ();


	}
	// Update is called once per frame
	void Update () {
		if (start) {
			timer += Time.deltaTime;
			// Timer resets at each key, so a key's time is measured from the previous key. With
			// times 1 and 2, the keys fire at 1 s and 3 s.
			if (timer >= keys [cur_point].time) {
				start_euler.z = keys[cur_point].value;
				rot_q = Quaternion.Euler (start_euler);
				body.MoveRotation (rot_q);
				cur_point++;
				if (cur_point == keys.Count) {
					cur_point = 0;
				}
				timer = 0;
				move_value = body.rotation.eulerAngles.z - keys [cur_point].value;
				print (move_value);
			}
			speed = move_value / keys [cur_point].time*Time.deltaTime;
			start_euler.z += speed;
			if (start_euler.z >= keys[cur_point].value || float.IsNaN(start_euler.z)) {
				start_euler.z = keys[cur_point].value;
			}

			print (start_euler);
			// The fraction is deltaTime over the key time: a 2 s key at 0.02 s frames lerps 1% of
			// the remaining angle each frame.
			rot_q = Quaternion.Lerp (body.rotation, Quaternion.Euler (0, 0, keys [cur_point].value), Time.deltaTime / keys [cur_point].time);
			body.MoveRotation (rot_q);


			
		}
	}
	void NewParent(){
		start_euler = body.rotation.eulerAngles;
		print (start_euler);
		RenewArray ();
	}
	void RenewArray(){
		List<MovedKey> keys_ = new List<MovedKey> ();
		MovedKey k = new MovedKey ();
		k.time = 0;
		if (rotation) {
			k.value = 0;
		} else {
			k.value = transform.localPosition.z;
		}
		for (int i = 0; i < keys.Count; i++) {
			keys_.Add (keys [i]);
		}
		// Keys must not be empty, or this index throws. A closing key returning to 0, or to the
		// local z position, is added only when the last value is nonzero.
		if (keys [keys.Count - 1].value != 0) {
			k = new MovedKey ();
			float t = 0;
			for (int i = 0; i < keys.Count; i++) {
				t += keys [i].time;
			}
			// With key times 1 and 2, t is 3 and the closing key gets time 8.
			k.time = t+5;
			if (rotation) {
				k.value = 0;
			} else {
				k.value = transform.localPosition.z;
			}
			keys_.Add (k);
		}



		keys = keys_;
		move_value = body.rotation.eulerAngles.z - keys [0].value;
		print (move_value);
		start = true;
	}

	internal enum TangentMode {
		Editable = 0,
		Smooth = 1,
		Linear = 2,
		Stepped = 3
	}
}
[Serializable]
public class MovedKey{
	public int direction;
	public float value;
	public float time;
}
