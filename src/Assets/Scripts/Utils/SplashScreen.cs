/*
 * Waits until the "Menu" scene can be loaded, then starts loading it asynchronously at low
 * background priority and shows the logo panel one frame later.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour
{
	public float CurrentTime;
	public ParticleSystem FlashEffect;
	public UIPanel LogoPanel;
	// Use this for initialization
	void Start ()
	{
		LogoPanel.gameObject.SetActive(false);
		StartCoroutine(LoadMenu());
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	IEnumerator LoadMenu()
	{
		while(Application.CanStreamedLevelBeLoaded("Menu") == false)
		{
			yield return 1;
		}
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		AsyncOperation AsyncLoad = Application.LoadLevelAsync("Menu");
		// With activation allowed, the scene switches as soon as loading finishes; the logo shows
		// only for the frames until then.
		AsyncLoad.allowSceneActivation = true;
		yield return 1;
		LogoPanel.gameObject.SetActive(true);
	}
}
