/*
 * A charge cube that fills as AddPoint raises Amount toward DischargeAmount, shaking on every
 * point and scaling its ChargeEffect objects by the fill fraction. Each LateUpdate sets its state
 * from Amount. Below the threshold it shows "Amount/DischargeAmount", turns its collider off and
 * returns to its original parent and position. Once full it shows "Tap Me!" and accepts clicks. A
 * click marks it active and notifies SendObject; the cube then eases toward ActivePos until Amount
 * drops again, such as after Init.
 */
using UnityEngine;
using System.Collections;

public class UICubeControl : MonoBehaviour
{
	public GameObject[] ChargeEffect;
	public int Amount;
	public int DischargeAmount;
	public UILabel AmountLabel;
	public Vector3 ChargeScale;
	public Vector3 OrigPos;
	public Transform OrigParent;
	public Quaternion OrigRot;
	public float RotSpeed;
	public float CurrentTime;
	public float ShakeLength;
	public float ShakeDelay;
	public bool IsShaking;
	public bool IsCharged;
	public bool IsActive;
	public GameObject SendObject;
	public string FunctionName;
	public Transform ActivePos;
	public float DropSpeed;
	// Use this for initialization
	void Start ()
	{
		OrigParent = transform.parent;
		OrigPos = transform.localPosition;
		CurrentTime = 0.0f;	
		IsShaking = false;
		OrigRot = transform.localRotation;
	}

	void LateUpdate()
	{
		if(Amount < DischargeAmount)
		{
			IsActive = false;
			IsCharged = false;
			collider.enabled = false;
			AmountLabel.text = Amount.ToString () + "/" + DischargeAmount.ToString ();
			transform.parent = OrigParent;
			transform.localPosition = OrigPos;
		}
		else
		{
			IsCharged = true;
			if(IsActive)
			{
				transform.parent =ActivePos.parent;
				// Using Time.deltaTime * DropSpeed as the Lerp factor covers a fraction of the
				// remaining distance each frame, so the cube slows as it nears ActivePos.
				transform.localPosition = Vector3.Lerp(transform.localPosition, ActivePos.localPosition, Time.deltaTime * DropSpeed);
				collider.enabled = false;
				AmountLabel.text = string.Empty;
			}
			else
			{
				collider.enabled = true;
				AmountLabel.text = "Tap Me!";
			}
		}
		for(int i = 0; i < ChargeEffect.Length; ++i)
		{
			// The float cast avoids integer division; 3 of 10 gives t = 0.3, and Lerp clamps
			// fractions above 1 to full ChargeScale.
			ChargeEffect[i].transform.localScale = Vector3.Lerp (Vector3.zero, ChargeScale, (float)Amount / DischargeAmount);

		}
	}

	public void Init()
	{
		Amount = 0;
	}

	public void AddPoint(int val)
	{
		// The check comes before adding, so Amount can pass DischargeAmount: 8 of 10 plus 5
		// becomes 13.
		if(Amount < DischargeAmount)
		{
			Amount += val;
		}
		DoShake();
	}

	public void DoShake()
	{
		// Resetting the timer lets a new point lengthen a shake already running.
		CurrentTime = 0.0f;
		if(!IsShaking && gameObject.activeSelf)
		{
			StartCoroutine(Shake());
		}
	}
	
	IEnumerator Shake()
	{
		IsShaking = true;
		float LastTime = Time.realtimeSinceStartup;
		for(int i = 0; i < ChargeEffect.Length; ++i)
		{
			ChargeEffect[i].SetActive(true);
		}
		for(int i = 0; i < ChargeEffect.Length; ++i)
		{
			ChargeEffect[i].transform.localScale = Vector3.Lerp (Vector3.zero, ChargeScale, (float)Amount / DischargeAmount);			
		}
		while(CurrentTime < ShakeLength)
		{
			// Real time is measured here, while WaitForSeconds between jitters follows the game's
			// time scale.
			CurrentTime += Time.realtimeSinceStartup - LastTime;
			LastTime = Time.realtimeSinceStartup;
			transform.localRotation = OrigRot;
			transform.Rotate(Random.onUnitSphere * RotSpeed);
			yield return new WaitForSeconds(ShakeDelay);
		}
		for(int i = 0; i < ChargeEffect.Length; ++i)
		{
			ChargeEffect[i].SetActive(true);
		}
		transform.localRotation = OrigRot;
		IsShaking = false;
	}

	public void OnClick()
	{
		print ("Clicked");
		IsActive = true;
		SendObject.SendMessage(FunctionName, SendMessageOptions.DontRequireReceiver);
	}

}
