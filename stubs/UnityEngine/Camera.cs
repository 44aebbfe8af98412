// Stand-in for UnityEngine.Camera and LayerMask (Unity engine). Nothing is drawn: the camera maps
// screen pixels to world units one to one, centred on the camera's position.
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
    }

    public class Camera : Behaviour
    {
        int m_CullingMask = -1;

        // The first enabled camera in the scene (null when there is none, as in Unity).
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); }
        }

        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public RenderTexture targetTexture { get; set; }

        public void Render() { }

        Vector3 ScreenOrigin { get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = position - transform.position + ScreenOrigin;
            return new Vector3(p.x, p.y, position.z - transform.position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = position - ScreenOrigin + transform.position;
            return new Vector3(p.x, p.y, transform.position.z + position.z);
        }
    }
}
