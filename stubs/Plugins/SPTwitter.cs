// Stand-in for the Twitter sign-in plug-in: never signed in; sign-in and posts answer through their failure events.
public class SPTwitter : SPEventDispatcher
{
    private static readonly SPTwitter _instance = new SPTwitter();

    public static SPTwitter instance
    {
        get { return _instance; }
    }

    public bool IsAuthed
    {
        get { return false; }
    }

    public void Init(string consumerKey, string consumerSecret)
    {
    }

    public void AuthenticateUser()
    {
        Dispatch("authentication_failed");
    }

    public void Post(string text, UnityEngine.Texture2D image)
    {
        Dispatch("post_failed");
    }
}
