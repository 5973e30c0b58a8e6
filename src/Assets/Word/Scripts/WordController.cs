/*
 * Spawns floating text popups on the UI. ShowWord clones a random word prefab at a screen position
 * with a random color, at most once every 0.75 s. ShowWarning clones the message prefab whose name
 * matches, colored like that prefab's UISprite. Each clone goes under its prefab's parent, starts
 * at zero scale and gets its color through DestroyWord.
 */
using UnityEngine;
using System.Collections.Generic;

public class WordController : MonoBehaviour
{
	public static WordController MyInstance;
	public Color[] m_WordColors;
	public List<GameObject> m_WordPrefabs = new List<GameObject>();
	public List<GameObject> m_MessagePrefabs = new List<GameObject>();
	public float m_DisplayLength;
	public float m_DriftSpeed;
	public ParticleSystem m_PopEffect;
	public ParticleSystem m_FlashEffect;
	public float m_LastWordSpawnTime;
	// Use this for initialization
	void Awake ()
	{
		MyInstance = this;
		m_LastWordSpawnTime = 0.0f;	
	}
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
		m_LastWordSpawnTime += Time.deltaTime;
	}

	public void ShowWord(Vector3 ScreenPos)
	{
		// make sure we've waited enough time
		if(m_LastWordSpawnTime > 0.75f)
		{
			m_LastWordSpawnTime = 0.0f;
			int idx = Random.Range(0, m_WordPrefabs.Count);
			GameObject sel = Instantiate(m_WordPrefabs[idx]) as GameObject;
			// Shifts the pixel position to a centre origin: on a 1920×1080 screen, (960, 540)
			// becomes (0, 0).
			ScreenPos.x -= Screen.width / 2;
			ScreenPos.y -= Screen.height / 2;
			ScreenPos.z = 0.0f;
			sel.transform.parent = m_WordPrefabs[idx].transform.parent;
			// Clones start at zero scale, so they are invisible until something grows them.
			sel.transform.localScale = Vector3.zero;
			sel.transform.localPosition = ScreenPos;
			sel.GetComponent<DestroyWord>().MyColor = m_WordColors[Random.Range(0, m_WordColors.Length)];
			sel.SetActive (true);
		}
	}

	public void ShowWarning(Vector3 ScreenPos, string name)
	{
		// Find returns null when no prefab has that name, so the else branch logs instead of
		// spawning.
		GameObject sel = m_MessagePrefabs.Find(x => x.name == name);
		if(sel != null)
		{
			GameObject obj = Instantiate(sel) as GameObject;
			ScreenPos.x -= Screen.width / 2;
			ScreenPos.y -= Screen.height / 2;
			ScreenPos.z = 0.0f;
			obj.transform.parent = sel.transform.parent;
			obj.transform.localScale = Vector3.zero;
			obj.transform.localPosition = ScreenPos;
			obj.GetComponent<DestroyWord>().MyColor = sel.GetComponent<UISprite>().color;
			obj.SetActive (true);
		}
		else
			Debug.Log("-------------------------------------WORD NOT FOUND--------------------------------------");
		
	}
}
