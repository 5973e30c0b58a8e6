/*
 * Singleton that shows on-screen messages in three ways: a hint panel, a timed banner, and cloned
 * message boxes. ShowMessageBanner sets the text and resets the timer. Update then fades the
 * banner in over its first 0.35 s, fades it out over its last 0.5 s, and hides it once MessageTime
 * is exceeded. ShowMessage clones the MessageBox template, giving each clone a higher panel depth
 * so that newer boxes draw above older ones.
 */
using UnityEngine;

public class Messenger : MonoBehaviour {

	public static Messenger MyInstance;
	public GameObject MessageBox;
	public string LabelName;
	public int Offset;
	public UIPanel HintPanel;
	public UILabel HintText;
	public UILabel MessageBanner;
	public float MessageTime;
	public bool IsShowingBanner;
	public float BannerDisplayTime;

	void Awake() {
		MyInstance = this;
		// Depth of the first cloned message panel; each ShowMessage call raises it by one.
		Offset = 100;
	}
	
	// Use this for initialization
	void Start () {
		HintPanel.gameObject.SetActive (false);
		MessageBanner.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (IsShowingBanner) {
			BannerDisplayTime += Time.deltaTime;
			if(BannerDisplayTime > MessageTime) {
				IsShowingBanner = false;
				BannerDisplayTime = 0;
				MessageBanner.enabled = false;
			} 
			if(BannerDisplayTime < 0.35f) {
				MessageBanner.alpha = Mathf.Lerp(0,1,BannerDisplayTime / 0.35f);
			}
			// For example, with MessageTime 2 and BannerDisplayTime 1.75, 0.25 s remain, so the
			// lerp factor is 0.5 and alpha is 0.5. If displayTime is under 0.85 s the fade-in and
			// fade-out windows overlap, and this later assignment wins.
			if(MessageTime - BannerDisplayTime < 0.5f) {
				MessageBanner.alpha = Mathf.Lerp(1,0,1 - ((MessageTime - BannerDisplayTime) / 0.5f));
			}

		}

	}

	public void ShowHint (string message) {
		HintPanel.gameObject.SetActive (true);
		HintText.text = message;
	}

	public UILabel ShowMessageBanner(string txt, float displayTime) {
		MessageTime = displayTime;
		MessageBanner.text = txt;
		MessageBanner.alpha = 1;
		MessageBanner.enabled = true;
		BannerDisplayTime = 0;

		IsShowingBanner = true;
		return MessageBanner;
	}

	public GameObject ShowMessage(string txt, bool canClose) {
		GameObject newMessage = Instantiate (MessageBox) as GameObject;
		// The clone gets the template's parent, so copying its local position, scale and rotation
		// puts it exactly over the template.
		newMessage.transform.parent = MessageBox.transform.parent;
		newMessage.transform.localPosition = MessageBox.transform.localPosition;

		newMessage.GetComponent<UIPanel> ().depth = Offset;
		Offset++;
		newMessage.transform.localScale = MessageBox.transform.localScale;
		newMessage.transform.localRotation = MessageBox.transform.localRotation;
		newMessage.SetActive (true);

		UILabel label = newMessage.transform.FindChild (LabelName).GetComponent<UILabel> ();
		label.text = txt;

		// The template must carry a CloseMessenger component; this sets whether the clone can be
		// closed.
		newMessage.GetComponent<CloseMessenger> ().CanClose = canClose;

		return newMessage;
	}
}
