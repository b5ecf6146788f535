// Stand-in for the Facebook sign-in plug-in: never logged in; login and posts answer through their failure events.
public class SPFacebook : SPEventDispatcher
{
    private static readonly SPFacebook _instance = new SPFacebook();

    public static SPFacebook instance
    {
        get { return _instance; }
    }

    public bool IsLoggedIn
    {
        get { return false; }
    }

    public void Init()
    {
    }

    public void Login(string permissions)
    {
        Dispatch("authentication_failed");
    }

    public void PostImage(string text, UnityEngine.Texture2D image)
    {
        Dispatch("post_failed");
    }
}
