/*
 * Grants m_NumRewarded plays each time m_RegenRate seconds pass while the player has no turns
 * left. The start of the wait is saved in PlayerPrefs under "LD", so the timer carries over
 * between sessions. Start loads that date, and a coroutine then checks once a second whenever
 * GridManagement is not playing. While turns remain, it keeps moving the saved date to now, so no
 * time builds up. At zero turns it shows a countdown label and adds plays when the wait runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReplenishPlays : MonoBehaviour 
{
	public static ReplenishPlays MyInstance;
	public int m_RegenRate;
	public double m_LastTime;
	public int m_NumRewarded;
	public System.DateTime m_LastDate;
    public string m_LastDateString;
	public System.DateTime m_CurrentDate;
	public System.TimeSpan m_TimePassed;
	public bool m_IsTracking;
	public bool m_IsReplenishing;
	public UILabel m_NewTurnTimeLabel;
	// Use this for initialization
	void Awake () {
		m_NewTurnTimeLabel.gameObject.SetActive(false);
		m_IsReplenishing = false;
		m_IsTracking = false;	
		MyInstance = this;
	}
	
	void Start () {
        
        // check if they have a date
        string lastDate = PlayerPrefs.GetString("LD", string.Empty);
        // No saved date means the wait starts from now.
        if (lastDate == string.Empty)
        {
            m_LastDate = System.DateTime.UtcNow;
        }
        else
        {
            // The "o" round-trip format with RoundtripKind keeps the stored UTC kind for later
            // subtraction from UtcNow. Strings in any other format go to DateTime.Parse, which
            // throws if it cannot read them.
            if (!System.DateTime.TryParseExact(lastDate, "o", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out m_LastDate))
                m_LastDate = System.DateTime.Parse(lastDate);
        }        
        m_CurrentDate = System.DateTime.UtcNow;
        m_LastDateString = m_LastDate.ToString();
	

		StartCoroutine(TrackPlayRegen());
	}

	IEnumerator TrackPlayRegen()
	{
		while(true)
		{
			m_IsTracking = true;
			if(!GridManagement.MyInstance.IsPlaying)
			{
				// get the time
				m_CurrentDate = System.DateTime.UtcNow;
				// show the timer
				if(GridManagement.MyInstance.Turns >= 1)
				{
					// Pinning the date to now while turns remain means the countdown only starts
					// once turns reach zero.
					m_LastDate = m_CurrentDate;
					m_NewTurnTimeLabel.gameObject.SetActive(false);
					m_IsReplenishing = false;
				}
				else
				{
					m_IsReplenishing = true;
					m_NewTurnTimeLabel.gameObject.SetActive(true);
				}
				
				// check if the time passed is higher than the wait time
				m_TimePassed = m_CurrentDate - m_LastDate;

				// Example with m_RegenRate 300 and 70 s passed: Mins 1, Seconds 10; TotalMins 5,
				// TotalSeconds 0; after subtracting, Mins 4 and Seconds -10, and the borrow gives
				// 3:50 left.
				int Mins = (int)(m_TimePassed.TotalSeconds / 60);
				int Seconds = (int)(m_TimePassed.TotalSeconds - Mins * 60);
				int TotalMins = m_RegenRate / 60;
				int TotalSeconds = m_RegenRate - TotalMins * 60;
				Mins = TotalMins - Mins;
				Seconds = TotalSeconds - Seconds;
				if (Seconds < 0) { Mins--; Seconds += 60; }
				m_LastTime = m_TimePassed.TotalSeconds;
				if(m_TimePassed.TotalSeconds >= m_RegenRate)
				{
					// Once the wait has run out, the remaining time would be negative, so the
					// label shows 00:00.
					m_NewTurnTimeLabel.text = "+" + m_NumRewarded.ToString() + " Play in " + "00:00";
				}
				else
				{
					m_NewTurnTimeLabel.text = "+" + m_NumRewarded.ToString() + " Play in " + Mins.ToString("D2") + ":" + Seconds.ToString("D2");
				}

				if(m_TimePassed.TotalSeconds >= m_RegenRate)
				{				
					// give them the new amount
					GridManagement.MyInstance.Turns += m_NumRewarded;
					GridManagement.MyInstance.TurnsLabel.text = GridManagement.MyInstance.Turns.ToString() + "\nPlays";
					// The wait restarts from now, so any time beyond m_RegenRate is dropped rather
					// than carried into the next wait.
					m_LastDate = m_CurrentDate;
				}
                // save the data
                PlayerPrefs.SetString("LD", m_LastDate.ToString("o", System.Globalization.CultureInfo.InvariantCulture));

			}
			else
			{
				m_NewTurnTimeLabel.gameObject.SetActive(false);
			}
			// WaitForSeconds counts scaled time and only spaces out the checks; the elapsed time
			// itself always comes from the UTC clock.
			yield return new WaitForSeconds(1.0f);
		}
	}
}
