/*
 * An InputField subclass that forwards an end of editing to an EventTrigger on the same object as
 * a submit event, but only while the field counts as selected. Start caches the trigger and hooks
 * onEndEdit. OnSelect raises the m_selected flag, while OnDeselect, OnDisable and OnEndEdit clear
 * it. The other overrides only log the on-screen keyboard state held in the inherited m_Keyboard
 * before running the base behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InputSubmit : InputField
{
    /// <summary>
    /// Can be null when the object has no EventTrigger component; OnEndEdit checks for this before
    /// forwarding.
    /// </summary>
    private EventTrigger m_trigger;
    /// <summary>
    /// True from OnSelect until deselect, disable or the end of an edit, so only one submit is
    /// forwarded per selection.
    /// </summary>
    private bool m_selected;

    protected override void Start()
    {
        base.Start();
        m_trigger = GetComponent<EventTrigger>();
        onEndEdit.AddListener(OnEndEdit);
    }

    void Update()
    {
        // Only logs the first touch and when the keyboard reports done while selected; nothing
        // here changes state.
        if(Input.touchCount > 0)
        {
            Debug.Log("Touch Detected: " + Input.touches[0].rawPosition);
        }

        if (m_selected && m_Keyboard != null && m_Keyboard.done)
        {
            Debug.Log("Keyboard Submit detected: " + m_Keyboard.wasCanceled);
        }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        Debug.Log("Select");
        m_selected = true;
        Debug.Log("Keyboard Done: " + (m_Keyboard == null ? "null" : m_Keyboard.done.ToString()));
        base.OnSelect(eventData);
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        if (eventData == null)
            Debug.Log("Deselect. Null data");
        else if (eventData.selectedObject != null)
            Debug.Log("Deselecing Arg: " + eventData.selectedObject.name);
        else
            Debug.Log("Deselect");

        Debug.Log("Keyboard Done: " + (m_Keyboard == null ? "null" : m_Keyboard.done.ToString()));

        // Cleared before base.OnDeselect runs, so an onEndEdit raised from inside the base handler
        // sees false and forwards no submit.
        m_selected = false;
        base.OnDeselect(eventData);

    }

    public override void OnSubmit(BaseEventData eventData)
    {
        Debug.Log("Submit");
        Debug.Log("Keyboard Done: " + (m_Keyboard == null ? "null" : m_Keyboard.done.ToString()));
        base.OnSubmit(eventData);
    }

    public override void OnUpdateSelected(BaseEventData eventData)
    {
        Debug.Log("Update selected");
        Debug.Log("Keyboard Done: " + (m_Keyboard == null ? "null" : m_Keyboard.done.ToString()));
        base.OnUpdateSelected(eventData);
    }

    protected override void OnDisable()
    {
        Debug.Log("disable");
        Debug.Log("Keyboard Done: " + (m_Keyboard == null ? "null" : m_Keyboard.done.ToString()));
        base.OnDisable();
        m_selected = false;
    }

    private void OnEndEdit(string arg)
    {
        Debug.Log("Keyboard Done: " + (m_Keyboard == null ? "null" : m_Keyboard.done.ToString()));
        Debug.Log("Edit end");
        // Ending an edit while still selected is treated as a send; the trigger runs whatever
        // entries it has for the Submit event type.
        if (m_selected && m_trigger != null)
        {
            Debug.Log("Send detected");
            m_trigger.OnSubmit(new BaseEventData(EventSystem.current));
        }

        // Reset on every end of edit, so a second onEndEdit without a new OnSelect forwards
        // nothing.
        m_selected = false;
    }
}
