/*
 * Pulses its scale between DefaultScale and LargeScale, reversing direction every TweenRate
 * seconds. A click sends Value to the method named FunctionName on Reciever through SendMessage.
 */
using UnityEngine;

public class SkillButton : MonoBehaviour
{
	public Vector3 DefaultScale;
	public Vector3 LargeScale;
	public float TweenRate;
	public bool IsForward;
	public float TweenTime;
	public GameObject Reciever;
	public string FunctionName;
	public int Value;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		TweenTime += Time.deltaTime;
		if(TweenTime > TweenRate)
		{
			// Resetting to zero drops any overshoot past TweenRate, so each half-cycle starts
			// cleanly at t = 0 of the reversed Lerp.
			TweenTime = 0.0f;
			IsForward = !IsForward;
		}
		if(IsForward)
		{
			transform.localScale = Vector3.Lerp(DefaultScale, LargeScale, TweenTime / TweenRate);
		}
		else
		{
			transform.localScale = Vector3.Lerp(LargeScale, DefaultScale, TweenTime / TweenRate);
		}
	}

	void OnClick()
	{
		Reciever.SendMessage(FunctionName, Value);
	}
}
