/*
 * Drives three NGUI panels: a no-turns notice, an unlock-level notice and the store. Start hides
 * all three. Display and DisplayUnlockLevel each activate one panel, replay its UITweener from the
 * start and emit a flash; Display also hides the GridManagement menu panel. OpenStore hides every
 * panel first, so only the store is left showing.
 */
using UnityEngine;

public class PurchaseAppScreen : MonoBehaviour
{
	public static PurchaseAppScreen MyInstance;
	public UIPanel UnlockLevelPanel;
	public UIPanel NoTurnsPanel;
	public UIPanel Store;
	public ParticleSystem FlashEffect;
    // Use this for initialization
    void Awake()
    {
        MyInstance = this;
    }

    void OnEnable()
    {
       
    }

    void OnDisable()
    {
       
    }
        
    void Start()
    {
        Hide();
    }

    void Update()
    {
      
    }

	public void Hide()
	{
		NoTurnsPanel.gameObject.SetActive(false);
		Store.gameObject.SetActive(false);
		UnlockLevelPanel.gameObject.SetActive(false);
	}

	public void Display()
	{
		NoTurnsPanel.gameObject.SetActive(true);
		// Reset before PlayForward makes the tween replay from its start state on every opening
		// instead of resuming where it last stopped.
		NoTurnsPanel.GetComponent<UITweener>().Reset();
		NoTurnsPanel.GetComponent<UITweener>().PlayForward();
		GridManagement.MyInstance.MenuPanel.gameObject.SetActive(false);
		FlashEffect.Emit (5);
	}

	public void DisplayUnlockLevel()
	{
		UnlockLevelPanel.gameObject.SetActive(true);
		UnlockLevelPanel.GetComponent<UITweener>().Reset();
		UnlockLevelPanel.GetComponent<UITweener>().PlayForward();
		FlashEffect.Emit (5);
	}

	public void OpenStore()
	{
		Hide ();
		Store.gameObject.SetActive(true);
		Store.GetComponent<UITweener>().Reset();
		Store.GetComponent<UITweener>().PlayForward();
	}

    public void BuyItem(string SKU)
    {
    }
}
