/*
 * Shows three TutorialController hints during play, each at most once, driven by the first power
 * bar. The skill hint appears when the bar passes 5 and Power01Obj when it exceeds
 * SkillBlocksRequired[0]. Power02Obj follows only after Power01Obj has been shown and then
 * deactivated elsewhere. The flags stop any hint from reappearing.
 */
using UnityEngine;

public class Tutorial02 : MonoBehaviour
{
    public bool ShowSkillBar01Hint;
    public bool ShowPower01Hint;
    public bool ShowSkillBar02Hint;
	// Use this for initialization
	void Start ()
	{
        TutorialController.MyInstance.SkillHint.SetActive(false);
        TutorialController.MyInstance.Power01Obj.SetActive(false);
        TutorialController.MyInstance.Power02Obj.SetActive(false);
        ShowSkillBar01Hint = false;
        ShowPower01Hint = false;
        ShowSkillBar02Hint = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (GridManagement.MyInstance.PowerbarsCurrent[0] > 5.0f && GridManagement.MyInstance.IsPlaying && !ShowSkillBar01Hint)
        {
            TutorialController.MyInstance.SkillHint.SetActive(true);
            ShowSkillBar01Hint = true;
        }

        if (GridManagement.MyInstance.PowerbarsCurrent[0] > GridManagement.MyInstance.SkillBlocksRequired[0] && GridManagement.MyInstance.IsPlaying && !ShowPower01Hint)
        {
            TutorialController.MyInstance.Power01Obj.SetActive(true);
            ShowPower01Hint = true;
        }

        // As in Tutorial01's chained hint, IsPlaying is not checked here.
        if (ShowPower01Hint && !TutorialController.MyInstance.Power01Obj.activeSelf && !ShowSkillBar02Hint)
        {
            TutorialController.MyInstance.Power02Obj.SetActive(true);
            ShowSkillBar02Hint = true;
        }
	}
}
