/*
 * When enabled, deactivates its own object if PlayerData counts strictly more invites than
 * MaxAttempts.
 */
using UnityEngine;

public class TrackFriendInvitesFacebook : MonoBehaviour
{
	public int MaxAttempts;
	// Use this for initialization
	void OnEnable ()
	{
		if(PlayerData.MyInstance.TimesInvited > MaxAttempts)
			gameObject.SetActive (false);
	}
	
}
