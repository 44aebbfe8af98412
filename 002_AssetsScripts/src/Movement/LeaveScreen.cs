/*
 * On enable, aims at a point mirrored across x = 0 and raised by height. Each frame it accelerates
 * along that fixed direction, and it destroys the object after time seconds.
 */
using UnityEngine;

namespace Assets.Scripts.Movement
{
    public class LeaveScreen : MonoBehaviour
    {
        [SerializeField]
        private float speed;

        [SerializeField]
        private float height;

        [SerializeField]
        private float time;

        private Vector3 target;
        private Vector3 path;
        private Vector3 velocity;

        private float timer;

        private void OnEnable()
        {
            timer = time;
            target = transform.position;
            target.y += height;
            // Mirrors x through zero, so an object at x 4 heads toward x -4.
            target.x *= -1f;

            path = (target - transform.position).normalized;
        }

        private void Update()
        {
            // The position moves by last frame's velocity before this frame's acceleration is
            // added.
            transform.position += velocity * Time.deltaTime;
            velocity += path * Time.deltaTime * speed;

            timer -= Time.deltaTime;

            if (timer <= 0f)
            {
                Destroy(gameObject);
            }
        }
    }
}
