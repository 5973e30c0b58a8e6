using UnityEngine;
using System.Collections;using System.Collections.Generic;

/// <summary>
/// Swaps the UITexture material's main texture through mSpriteNames at mFPS.
/// </summary>
public class UITextureAnimate : MonoBehaviour
{
	public int			LoopCount;
	public int			LoopNum;
	public int			AnimDir;
	
	UITexture		mTexture;
	float			mDelta = 0f;
	public int		mIndex = 0;
	public int		mFPS = 30;
	public string	mPrefix = string.Empty;
	public bool		mLoop = true;
	public bool 	PingPong = true;
	bool			mActive = true;

	/// <summary>
	/// Total number of frames in the animation.
	/// </summary>

	public List<Texture> mSpriteNames = new List<Texture>();
	
	public int frames { get { return mSpriteNames.Count; } }
	
	/// <summary>
	/// Animation framerate.
	/// </summary>
	
	public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }
	
	/// <summary>
	/// Name prefix of the animation.
	/// </summary>
	
	public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; } } }
	
	/// <summary>
	/// Set animation to be looping or not
	/// </summary>
	
	public bool loop { get { return mLoop; } set { mLoop = value; } }

	/// <summary>
	/// Returns 'false' if the animation has finished playing (always true if looping).
	/// </summary>

	public bool isPlaying { get { return mActive; } }
	
	/// <summary>
	/// Cache the texture component.
	/// </summary>
	
	void Start ()
	{
		LoopNum = 0;
		AnimDir = 1;
		mTexture = GetComponent<UITexture>();
	}
	
	
	/// <summary>
	/// Advance the animation.
	/// </summary>
	
	void Update ()
	{
		// Only ping-pong counts loops; LoopCount 0 allows one full out-and-back cycle.
		if (LoopNum > LoopCount) return;

		mDelta += Time.deltaTime;
		// With mFPS 0 the rate is infinite and no frame ever advances.
		float rate = 1f / mFPS;
		if (rate < mDelta)
		{
			// Keeps the leftover time but advances at most one frame per Update; at 30 fps a step
			// is about 0.033 s.
			mDelta = (rate > 0f) ? mDelta - rate : 0f;
			if (PingPong) {
			// In ping-pong, loop false stops all frame changes.
			mActive = loop;
			mIndex += AnimDir;
			// The end frames show twice when the direction turns; with four frames the order is
			// 1,2,3,3,2,1,0,0.
			if (mIndex >= mSpriteNames.Count)
			{
				AnimDir = -1;
				mIndex += AnimDir;
			}
			if(mIndex < 0)
			{
				AnimDir = 1;
				mIndex += AnimDir;
				LoopNum += 1;
			}
			} else {
				if (++mIndex >= mSpriteNames.Count)
				{
					mIndex = 0;
					mActive = loop;
				}
			}
			
			if (mActive)
			{
				mTexture.enabled = false;
				Material m = mTexture.material;
				m.mainTexture = mSpriteNames[mIndex];
				mTexture.material = m;
				mTexture.MarkAsChanged();
				mTexture.MarkAsChangedLite();
				mTexture.enabled = true;
			}
		}
	}
}
