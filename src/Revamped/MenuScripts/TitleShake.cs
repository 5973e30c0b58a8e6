/*
 * Re-shows Title whenever enabled. Explode emits 20 Effect particles and hides Title.
 */
using UnityEngine;

public class TitleShake : MonoBehaviour {

	public ParticleSystem Effect;
	public GameObject Title;
	public void OnEnable() {
		Title.SetActive(true);
	}

	public void Explode() {
		Effect.Emit(20);
		Title.SetActive(false);
	}
}
