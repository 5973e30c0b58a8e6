/*
 * Shows four TutorialController hints during play, each at most once. The drag hint appears once
 * the score exceeds 500, the multiplier hint once PointMultiplier exceeds 20, and the timer hint
 * once GameTime falls below 45. The moves hint is chained: it appears only after the timer hint
 * has been shown and its object has then been deactivated elsewhere. Each Show flag stays true, so
 * a dismissed hint is never reactivated.
 */
using UnityEngine;

public class Tutorial01 : MonoBehaviour
{
    public bool ShowDragHint;
    public bool ShowMultiHint;
    public bool ShowTimerHint;
    public bool ShowMovesHint;
	// Use this for initialization
	void Start ()
	{
        TutorialController.MyInstance.DragTrackObj.SetActive(false);
        TutorialController.MyInstance.MultiHintObj.SetActive(false);
        TutorialController.MyInstance.TimerHintObj.SetActive(false);
        TutorialController.MyInstance.MoveHintObj.SetActive(false);
        ShowDragHint = false;
        ShowMultiHint = false;
        ShowTimerHint = false;
        ShowMovesHint = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (GridManagement.MyInstance.Score > 500 && GridManagement.MyInstance.IsPlaying && !ShowDragHint)
        {
            TutorialController.MyInstance.DragTrackObj.SetActive(true);
            ShowDragHint = true;
        }

        if (GridManagement.MyInstance.PointMultiplier > 20 && GridManagement.MyInstance.IsPlaying && !ShowMultiHint)
        {
            TutorialController.MyInstance.MultiHintObj.SetActive(true);
            ShowMultiHint = true;
        }

        if (GridManagement.MyInstance.GameTime < 45.0f && GridManagement.MyInstance.IsPlaying && !ShowTimerHint)
        {
            TutorialController.MyInstance.TimerHintObj.SetActive(true);
            ShowTimerHint = true;
        }

        // Unlike the other checks, this one does not require IsPlaying, so the moves hint can
        // appear as soon as the timer hint closes.
        if (ShowTimerHint && !TutorialController.MyInstance.TimerHintObj.activeSelf && !ShowMovesHint)
        {
            TutorialController.MyInstance.MoveHintObj.SetActive(true);
            ShowMovesHint = true;
        }
	}
}
