// Stand-in for the UnityEditor namespace (Unity editor): the scripts import it only under
// #if UNITY_EDITOR and use nothing in it; the player is no editor, so it only has to exist.
namespace UnityEditor
{
    public static class EditorApplication
    {
    }
}
