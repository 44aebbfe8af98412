/*
 * Draws the object's path as debug lines, adding each frame a segment from last frame's position
 * to the current one. Each segment is kept for time seconds in the chosen color and drawn without
 * depth testing.
 */
using UnityEngine;

namespace Assets.Scripts.Developer
{
    public class PositionTracer : MonoBehaviour
    {
        [SerializeField]
        private Color color = Color.red;
        [SerializeField]
        private float time;
        private Vector3 previousPosition;

        // Use this for initialization
        void Start()
        {
            previousPosition = transform.position;
        }

        // Update is called once per frame
        void Update()
        {
            Debug.DrawLine(previousPosition, transform.position, color, time, false);
            previousPosition = transform.position;
        }
    }
}
