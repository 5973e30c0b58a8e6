/*
 * A panel component that can pause the game while it is active and closes on a button release or
 * after a timeout, optionally sending a named message to a receiver first.
 */
using UnityEngine;

public class CloseMessenger : MonoBehaviour
{
    public bool CanClose;
    public bool DoPause;
    
    public bool DoDelay;
    public float DelayTime;
    
    public bool AutoClose;
    public float AutoCloseTime;
    public float CurrentTime;
    
    public bool DoCall;
    
    public bool DoDestory = true;
    
    public GameObject Reciever;
    public string FunctionName;
    
    // Use this for initialization
    void Start ()
    {
        CurrentTime = 0;
    }
    
    void OnEnable()
    {
        CurrentTime = 0;
    }
    
    // Update is called once per frame
    void Update ()
    {
        // The pause is set again every frame while this object runs; OnPress clears it.
        if(DoPause)
        {
            GridManagement.MyInstance.IsPaused = true;
        }
        
        CurrentTime += Time.deltaTime;
        
        if(AutoClose == true && CurrentTime > AutoCloseTime)
        {
            OnPress(false);
        }
    }
    
    public void Close()
    {
        gameObject.SetActive(false);
    }
    
    public void OnPress(bool isPressed)
    {
        // Presses that arrive before DelayTime seconds since enabling are ignored, including the
        // auto-close call, which then retries on later frames.
        if(DoDelay == true && CurrentTime < DelayTime)
        {
            return;
        }
        
        // Acts only on release; if CanClose is false, the pause is lifted but the object stays
        // open.
        if(!isPressed)
        {
            if(DoPause)
            {
                GridManagement.MyInstance.IsPaused = false;
            }
                    
            if(CanClose == true)
            {
                if(DoCall)
                {
                    Reciever.SendMessage(FunctionName);
                }
                
                if(DoDestory == true)
                {
                    Destroy(gameObject);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
