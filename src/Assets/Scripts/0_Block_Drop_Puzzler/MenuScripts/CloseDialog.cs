/*
 * Hides its own GameObject, first sending Function to Receiver just once if DoCallback is set.
 */
using UnityEngine;

public class CloseDialog : MonoBehaviour {

	public GameObject Receiver;
	public string Function;
	public bool DoCallback;
	
	public void Close () {
		if (DoCallback) {
			DoCallback = false;
			Receiver.SendMessage (Function);
		}
		gameObject.SetActive (false);
	}

}
