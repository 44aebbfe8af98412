/*
 * Holds a two-state switch that starts off. Each Flip inverts the state and then fires the on or
 * off event that matches the new state.
 */
using UnityEngine;
using UnityEngine.Events;


public class Toggle : MonoBehaviour {

    [SerializeField] private UnityEvent m_onToggleOn;
    [SerializeField] private UnityEvent m_onToggleOff;

    private bool m_position;

    public bool Position {
        get { return m_position; }
    }

    public void Flip() {
        m_position = !m_position;

        if (m_position) {
            m_onToggleOn.Invoke();
        }
        else {
            m_onToggleOff.Invoke();
        }
    }

}
