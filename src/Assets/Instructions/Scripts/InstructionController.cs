/*
 * Shows and hides an instructions panel, trading places with the GridManagement menu panel and
 * marking each change with particle bursts. OpenInstructions flashes, hides the menu, resets the
 * block's rotation and scale, then shows the panel after a short delay. CloseInstructions grows
 * and jitters the block toward ExplodeScale for one second, restores it, bursts dust where it
 * sits, brings the menu back and hides the panel. Awake publishes the instance so other scripts
 * can call these methods.
 */
using UnityEngine;
using System.Collections;

public class InstructionController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so if several instances exist, whichever wakes last is the one reached.
	/// </summary>
	public static InstructionController MyInstance;
	public UIPanel InstructionPanel;
	public ParticleSystem FlashEffect;
	public ParticleSystem DustEffect;
	public GameObject InstructionBlock;
	public Vector3 OrigScale;
	public Vector3 ExplodeScale;
	public float ShakeSpeed;
	// Use this for initialization
	void Awake ()
	{
		MyInstance = this;	
	}
	
	void Start ()
	{
		Hide ();
	}
	
	void Update ()
	{
	
	}

	void Hide()
	{
		InstructionPanel.gameObject.SetActive(false);
	}

	public void OpenInstructions()
	{
		StartCoroutine(ShowInstructions ());
	}

	IEnumerator ShowInstructions()
	{
		FlashEffect.Emit(4);
		GridManagement.MyInstance.MenuPanel.gameObject.SetActive(false);
		InstructionBlock.transform.localRotation = Quaternion.identity;
		InstructionBlock.transform.localScale = OrigScale;
		// Time.deltaTime is scaled game time, so this roughly quarter-second wait stretches if the
		// game's time scale is lowered.
		float CurrentTime = 0.0f;
		while(CurrentTime < 0.25f)
		{
			CurrentTime += Time.deltaTime;
			yield return 1;
		}
		InstructionPanel.gameObject.SetActive(true);
	}

	IEnumerator HideInstructions()
	{
		float CurrentTime = 0.0f;
		while(CurrentTime < 1.0f)
		{
			CurrentTime += Time.deltaTime;
			// CurrentTime / 1.0f runs from 0 to slightly above 1, and Vector3.Lerp clamps t, so
			// the last frame lands exactly on ExplodeScale.
			InstructionBlock.transform.localScale = Vector3.Lerp(OrigScale, ExplodeScale, CurrentTime / 1.0f);
			// Rotate is relative to the current rotation, so resetting first keeps each frame's
			// random tilt from adding onto the last.
			InstructionBlock.transform.localRotation = Quaternion.identity;
			InstructionBlock.transform.Rotate(Random.onUnitSphere * ShakeSpeed);
			yield return 1;
		}
		InstructionBlock.transform.localRotation = Quaternion.identity;
		InstructionBlock.transform.localScale = OrigScale;
		FlashEffect.Emit(4);
		DustEffect.transform.position = InstructionBlock.transform.position;
		DustEffect.Emit(6);
		GridManagement.MyInstance.MenuPanel.gameObject.SetActive(true);
		InstructionPanel.gameObject.SetActive(false);
	}

	public void CloseInstructions()
	{
		StartCoroutine(HideInstructions ());
	}
}
