using UnityEngine;

// worker for copying text from one label to another
[ExecuteInEditMode]
public class UITextCopyOther : MonoBehaviour
{
	public UILabel Me;
	public UILabel Hook;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
			// Runs in LateUpdate, so it sees text set in this frame's Update. ExecuteInEditMode
			// keeps the label in sync in the editor as well.
			Me.text = Hook.text;
	}
}
