/*
 * Starts loading scene index 1 in the background, plays a full-screen movie, then waits for the
 * load to finish.
 */
using UnityEngine;

using Uzu;

public class CySplashScreen : BaseBehaviour
{
	System.Collections.IEnumerator Start()
	{
		AsyncOperation async = Application.LoadLevelAsync(1);
		
	 	Handheld.PlayFullScreenMovie ("startH.mp4", Color.black, FullScreenMovieControlMode.Hidden);
	 		
		yield return async;
	}
}
