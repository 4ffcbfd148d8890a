// Stand-in for the store's billing service: every purchase is answered unpaid; only a test's own call to answer_paid makes it pay.
using UnityEngine;

public class billing : MonoBehaviour {
	static bool paid;

	public static void answer_paid (bool p){
		paid = p;
	}

	void TrueBay (string sku){
		answer ("TrueBay " + sku);
	}

	void GetFreeMoney (){
		answer ("GetFreeMoney");
	}

	void answer (string request){
		if (paid) {
			GameObject.FindGameObjectWithTag ("MainCamera").SendMessage ("TakeMoney", 0, SendMessageOptions.DontRequireReceiver);
		} else {
			Debug.Log ("billing: " + request + " answered unpaid");
		}
	}
}
