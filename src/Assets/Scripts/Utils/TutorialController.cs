/*
 * Holds the seven tutorial hint objects that Tutorial01 and Tutorial02 switch on, and hides them
 * all in Start. MyInstance is set in Awake, which runs before any Start in the scene, so the
 * tutorial scripts can use it from their own Start.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    public static TutorialController MyInstance;
    public GameObject DragTrackObj;
    public GameObject MultiHintObj;
    public GameObject TimerHintObj;
    public GameObject MoveHintObj;
    public GameObject SkillHint;
    public GameObject Power01Obj;
    public GameObject Power02Obj;
	// Use this for initialization
	void Awake ()
	{
        MyInstance = this;
	}

	void Start ()
	{
        DragTrackObj.SetActive(false);
        MultiHintObj.SetActive(false);
        TimerHintObj.SetActive(false);
        MoveHintObj.SetActive(false);
        SkillHint.SetActive(false);
        Power01Obj.SetActive(false);
        Power02Obj.SetActive(false);
	}
}
