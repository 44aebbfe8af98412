/*
 * Lowers the target frame rate after a stretch without key or mouse button input and restores it
 * when input returns. Start sets the normal rate and arms a countdown of timeToBeIdle seconds.
 * Update counts it down while active and switches to idleFramerate at zero. Any held input rearms
 * the countdown. Debug builds instead run uncapped at 999 and disable the component.
 */
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public class FramerateSet : MonoBehaviour
    {
        [SerializeField] private int normalFramerate;
        [SerializeField] private int idleFramerate;
        [SerializeField] private float timeToBeIdle;

        private bool idle;
        private float time;

        private void Start()
        {
            // With vSync on, targetFrameRate is ignored, so it is turned off before either rate is
            // set.
            QualitySettings.vSyncCount = 0;
            if (Debug.isDebugBuild)
            {
                Application.targetFrameRate = 999;
                // Disabling stops Update, so the idle switching never runs in debug builds.
                this.enabled = false;
                return;
            }

            Application.targetFrameRate = normalFramerate;
            time = timeToBeIdle;
        }

        private void Update()
        {
            if (!idle)
            {
                // The countdown only runs while active; once idle, only input can change the rate.
                time -= Time.deltaTime;
                if (time < 0)
                {
                    SetIdle();
                }
            }

            if (Input.anyKey)
            {
                // Rearmed on every frame input is held, so idling starts timeToBeIdle seconds
                // after the last input.
                time = timeToBeIdle;
                if (idle)
                {
                    SetActive();
                }
            }
        }

        private void SetIdle()
        {
            idle = true;
            Debug.Log("Going Idle");
            Application.targetFrameRate = idleFramerate;
        }

        private void SetActive()
        {
            idle = false;
            Debug.Log("Going Active");
            Application.targetFrameRate =normalFramerate;
        }
    }
}
