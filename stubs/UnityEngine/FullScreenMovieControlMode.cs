// Stand-in for the Unity engine's FullScreenMovieControlMode: the controls shown over a movie.
namespace UnityEngine
{
    public enum FullScreenMovieControlMode
    {
        Hidden,
    }
}
