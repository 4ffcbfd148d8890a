/*
 * On click, passes index and this button to the constructor on the object tagged MainCamera.
 */
using UnityEngine;

public class element_button : MonoBehaviour {
	public int index;
	public int list_index;

	void SetIndex(int i){
		index = i;
	}

	void SetListIndex(int l){
		list_index = l;
	}

	public void OnClick(){
		GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<constructor> ().Changeobj (index, gameObject);
	}
}
