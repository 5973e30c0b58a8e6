/*
 * Hides its object once DisplayTime seconds have passed since it was last enabled, resetting the
 * timer on each enable.
 */
using UnityEngine;

public class CloseHint : MonoBehaviour
{
    public float DisplayTime;
    public float CurrentTime;
    // Use this for initialization
    void Start ()
    {
        CurrentTime = 0;    
    }
    
    void Update ()
    {
        CurrentTime += Time.deltaTime;
        
        if(CurrentTime > DisplayTime)
        {
           gameObject.SetActive(false);
        }
    }
    
    void OnEnable()
    {
        CurrentTime = 0;
    }
}
