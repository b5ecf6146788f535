/*
 * Posts a level score with an image to Facebook or Twitter. A report call stores the level, score
 * and callback in fields shared by both networks and logs in if needed. Either the auth event or
 * the direct path asks the score texture maker for an image, and its callback posts text and
 * image. The post success event unlocks an achievement and reports true, and any auth or post
 * failure reports false. Authenticate registers the listeners, so it must run before any report.
 */
using UnityEngine;

public class CySocialService
{
	public delegate void SocialPostResult(bool isSuccess);

	public CySocialService()
	{
	}
	
	
	private static string TWITTER_CONSUMER_KEY				= "YOUR_TWITTER_CONSUMER_KEY";
	private static string TWITTER_CONSUMER_SECRET			= "YOUR_TWITTER_CONSUMER_SECRET";

	private string _levelName;
	private CyTimeScore _score;
	/// <summary>
	/// Only the latest report's callback is kept; a second report before the first finishes
	/// replaces it.
	/// </summary>
	private SocialPostResult _resultCallback;

	
	#region Twitter Text
	
	private string GetTwitterTweetText()
	{
		return "I reached " + _score.AsString + " on " + _levelName + " in #BEATDRIFT! http://game.example";
	}
	
	#endregion
	
	#region Facebook Text
	
	private string GetFacebookPostText()
	{
		return "I reached " + _score.AsString + " on " + _levelName + " in #BEATDRIFT! http://game.example";
	}
	
	#endregion
	
	
	#region Autentification
		
	public void Authenticate()
	{
		// The success events here drive the rest of the flow through the handlers below.
		SPFacebook.instance.addEventListener("authentication_succeeded", OnFacebookAuth);
		SPFacebook.instance.addEventListener("authentication_failed", OnFacebookAuthFailed);
		SPFacebook.instance.addEventListener("post_succeeded", OnFacebookPost);
		SPFacebook.instance.addEventListener("post_failed", OnFacebookPostFailed);
		SPFacebook.instance.Init();
		
		SPTwitter.instance.Init(TWITTER_CONSUMER_KEY, TWITTER_CONSUMER_SECRET);
		SPTwitter.instance.addEventListener("authentication_succeeded", OnTwitterAuth);
		SPTwitter.instance.addEventListener("authentication_failed", OnTwitterAuthFailed);
		SPTwitter.instance.addEventListener("twitter_inited", OnTwitterInit);
		SPTwitter.instance.addEventListener("post_succeeded", OnTwitterPost);
		SPTwitter.instance.addEventListener("post_failed", OnTwitterPostFailed);
	}
	#endregion
	
	#region Facebook


	private void OnFacebookPost()
	{
		Debug.Log("post succeded");
					
		CyMain.GameService.UnlockAchievement("BEAT_DRIFT_SOCIAL_MEDIA_POST");
		// Both networks share this success path and the same achievement id.
		_resultCallback(true);
	}
	
	private void OnFacebookPostFailed()
	{
		Debug.Log("Opps, user data load failed, something was wrong");
		_resultCallback(false);
	}
	
	private void OnFacebookAuth () 
	{
		Debug.Log("FACEBOOK AUTH!!!");
		GenerateFacebookScoreTexture();
	}

	private void OnFacebookAuthFailed()
	{
		Debug.Log("Opps, user data load failed, something was wrong");
		_resultCallback(false);
	}
	
	public void OnfacebookTextureReady (Texture2D texture) 
	{
		SPFacebook.instance.PostImage(GetFacebookPostText(), texture);
	}
	
	private void GenerateFacebookScoreTexture()
	{
		// The image comes back through OnfacebookTextureReady, which does the post.
		CyMain.ScoreTextureMaker.GenerateScoreTesture(_levelName, _score.AsString, OnfacebookTextureReady);	
	}
	
	public void ReportScoreToFacebook(string levelName, CyTimeScore score, SocialPostResult resultCallback)
	{
		_levelName 			= levelName;
		_score 				= score;
		_resultCallback		= resultCallback;
		
		if(SPFacebook.instance.IsLoggedIn == false) {
			// After login, the authentication_succeeded event continues the flow at
			// OnFacebookAuth.
			SPFacebook.instance.Login("publish_actions");
		} else {
			GenerateFacebookScoreTexture();
		}
	}
	
	#endregion
	

	#region Twitter
	
	private void OnTwitterInit()
	{
	}
	
	private void OnTwitterAuth()
	{
		GenerateTwitterScoreTexture();
	}
	
	private void OnTwitterAuthFailed()
	{
		Debug.Log("Opps, user data load failed, something was wrong");
		_resultCallback(false);
	}

	private void OnTwitterPost()
	{
		Debug.Log("post succeded");
					
		CyMain.GameService.UnlockAchievement("BEAT_DRIFT_SOCIAL_MEDIA_POST");
		_resultCallback(true);
	}

	
	private void OnTwitterPostFailed()
	{
		Debug.Log("Opps, user data load failed, something was wrong");
		_resultCallback(false);
	}
	
	public void OnTwitterTextureReady (Texture2D texture) 
	{
		SPTwitter.instance.Post(GetTwitterTweetText(), texture);
	}
	
	
	private void GenerateTwitterScoreTexture()
	{
		CyMain.ScoreTextureMaker.GenerateScoreTesture(_levelName, _score.AsString, OnTwitterTextureReady);	
	}
	
	public void ReportScoreToTwitter(string levelName, CyTimeScore score, SocialPostResult resultCallback)
	{
		_levelName 			= levelName;
		_score 				= score;
		_resultCallback		= resultCallback;
		
		if(SPTwitter.instance.IsAuthed == false) {
			// The flow then continues at OnTwitterAuth.
			SPTwitter.instance.AuthenticateUser();
		} else {
			GenerateTwitterScoreTexture();
		}
	}
		
	#endregion
}
