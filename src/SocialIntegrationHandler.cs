/*
 * Button handlers that open a Facebook feed dialog or a Twitter tweet page in the browser,
 * prefilled with the current progress score.
 */
using UnityEngine;

public class SocialIntegrationHandler : MonoBehaviour {

	public void OnShareFBButtonClicked ()
	{
	
			// Each text part is URL-escaped so that spaces and punctuation survive as query
			// parameter values.
			string scoreMessage = WWW.EscapeURL ("My last score was: " + Game_Manager_Script.instance.progress + " Can you beat it?");
			string comment = WWW.EscapeURL ("You're improving ! But you can do better!");
			string caption = WWW.EscapeURL ("Slime Break");
			Application.OpenURL ("https://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=http://share.example/game&name=" + scoreMessage + "&caption=" + caption + "&description=" + comment + "&redirect_uri=http%3A%2F%2Ffacebook.com");
		
		
	}

	public void OnShareToTwitter ()
	{
		 
			string body = WWW.EscapeURL("My last score was: " + Game_Manager_Script.instance.progress + " Can you beat it? @examplegamehandle");
			Application.OpenURL ("http://twitter.com/intent/tweet?text=" + body + "&url=");
		
	}
}
