/*
 * On each left-button press, raycasts the EventSystem at the cursor and logs every UI hit with its
 * depth and name. The hit object is passed as log context, so it can be picked from the console
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Utilities
{
    public class ClickTracer : MonoBehaviour
    {
        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current) {position = Input.mousePosition};
                List<RaycastResult> results = new List<RaycastResult>();
                EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
                Debug.Log("Hits:");
                foreach (RaycastResult result in results)
                {
                    Debug.Log(result.depth + ": " + result.gameObject.name, result.gameObject);
                }
            }
        }
    }
}
