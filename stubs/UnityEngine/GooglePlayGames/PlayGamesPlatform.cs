// Stand-in for Google Play Games (the Unity plugin): the platform is the local one
// (UnityEngine.SocialPlatforms.Local): a user signed in on this machine and the scores reported kept.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        private static PlayGamesPlatform s_Instance;

        // Makes Google Play Games the platform Social uses.
        public static PlayGamesPlatform Activate()
        {
            if (s_Instance == null)
                s_Instance = new PlayGamesPlatform();
            Social.Active = s_Instance;
            return s_Instance;
        }
    }
}
