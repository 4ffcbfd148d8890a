/*
 * Holds per-entry data fields such as cost, sprite and preview object, with no behaviour.
 */
using UnityEngine;

public class menu_image : MonoBehaviour {
	public int cost;
	public bool bayed;
	public string index;
	public int category_index;
	public Sprite img;
	public GameObject prewiev;
	public string device_id;
	public int my_id;
}
