/*
 * Animates a floating word sprite and then removes it. The word drifts up, fades in over 0.5 s and
 * grows from zero to full size over the first second. It then fades out, swells to 1.2× and
 * jitters until LifeTime. Finally it emits pop and flash particles in its own colour and destroys
 * itself. Speed and lifetime come from WordController at Start.
 */
using UnityEngine;

public class DestroyWord : MonoBehaviour {

	private float LifeTime;
	private float CurrentTime;
	private float MyAlpha;

	public Color MyColor;
	public UISprite MyTexture;
	public float Speed;
	public float MyShakeSpeed;

	// Use this for initialization
	void Start () {
		LifeTime = WordController.MyInstance.m_DisplayLength;
		CurrentTime = 0;
		MyAlpha = 0;
		MyTexture = GetComponent<UISprite> ();
		Speed = WordController.MyInstance.m_DriftSpeed;
		MyShakeSpeed = UnityEngine.Random.Range (2f, 4f);
	}
	
	// Update is called once per frame
	void Update () {
		CurrentTime += Time.deltaTime;
		transform.localPosition += Vector3.up * Speed * Time.deltaTime;

		if (CurrentTime < 0.5f) {
			MyColor.a = Mathf.Lerp (0, 1, CurrentTime / 0.5f);
		}
		transform.localScale = Vector3.Lerp (Vector3.zero, Vector3.one, CurrentTime / 1.0f);
		if (CurrentTime > 1) {
			// For example, with LifeTime 3 at CurrentTime 2, the factor is (2−1)/2 = 0.5, giving
			// alpha 0.5 and scale 1.1. A LifeTime of 1 or less makes the divisor zero or negative.
			MyColor.a = Mathf.Lerp (1, 0, (CurrentTime - 1) / (LifeTime - 1));
			transform.localScale = Vector3.Lerp (Vector3.one, Vector3.one * 1.2f, (CurrentTime - 1) / (LifeTime - 1));
			// Resetting to identity before each random turn keeps the shake from piling up over
			// frames.
			transform.localRotation = Quaternion.identity;
			transform.Rotate (UnityEngine.Random.onUnitSphere * MyShakeSpeed);
		}

		MyTexture.color = MyColor;
		if (CurrentTime > LifeTime) {
			// Alpha is restored to 1 so the particles burst in the fully opaque colour.
			MyColor.a = 1;
			WordController.MyInstance.m_PopEffect.transform.localPosition = this.transform.localPosition;
			WordController.MyInstance.m_PopEffect.startColor = MyColor;
			WordController.MyInstance.m_PopEffect.Emit(2);
			WordController.MyInstance.m_FlashEffect.transform.localPosition = this.transform.localPosition;
			WordController.MyInstance.m_FlashEffect.startColor = MyColor;
			WordController.MyInstance.m_FlashEffect.Emit(2);
			Destroy(this.gameObject);
		}
	}
}
