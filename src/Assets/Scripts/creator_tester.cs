/*
 * Lets a placed part be created only where it overlaps nothing. Each time the part moves or turns,
 * the collision flag is cleared and a 0.1 s coroutine starts. While that runs, OnTriggerStay sets
 * the flag on contact with any collider not named "joint". When the delay ends, Update tells the
 * main camera object CanCreate true or false and tints every renderer back to its first colour or
 * to red.
 */
using UnityEngine;
using System.Collections;

public class creator_tester : MonoBehaviour
{
	private GameObject main_constructor;
	private Color col;
	private Renderer[] rend;
	Vector3 old_pos;
	/// <summary>
	/// Cleared on each move or turn, then set again by any trigger contact during the 0.1 s wait,
	/// so the verdict covers only the latest pose.
	/// </summary>
	bool collided = true;
	bool waiting;
	Quaternion old_rot;

	void Awake()
	{
		main_constructor = GameObject.FindGameObjectWithTag ("MainCamera");
		rend = gameObject.GetComponentsInChildren <Renderer> ();
		// Only the first renderer's colour is kept, and it is put back on every renderer when the
		// pose is clear.
		col = rend [0].material.color;
	}

	// Update is called once per frame
	void Update()
	{
		
		if (old_pos != transform.position || old_rot != transform.rotation) {
			old_pos = transform.position;
			old_rot = transform.rotation;
			collided = false;
			StartCoroutine ("Wait");
		}

		if (waiting) {
			waiting = false;

			if (!collided) {

				main_constructor.SendMessage ("CanCreate", true, SendMessageOptions.DontRequireReceiver);
				foreach (Renderer r in rend) {
					r.material.color = col;
				}
			} else {
				foreach (Renderer r in rend) {
					r.material.color = Color.red;
				}
				main_constructor.SendMessage ("CanCreate", false, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (other.gameObject.name != "joint") {
			collided = true;
		}
	}
	IEnumerator Wait()
	{
		yield return new WaitForSeconds (0.1f);
		waiting = true;

	}
}
