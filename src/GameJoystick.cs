/*
 * Moves an on-screen joystick knob. A press or drag moves the knob image to the touch point inside
 * the background, clamped to radius, and releasing returns it to the centre. Value divides the
 * knob offset by radius, so each axis lies in -1..1. RawValue reads or sets the unscaled offset
 * with the same clamp, and enabling or disabling the component recentres the knob.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameJoystick : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    //variables
    public Image joyBackground;
    public Image joyButton;
    /// <summary>
    /// The largest knob distance, in the background's local units; Value also divides by it, so it
    /// must not be zero.
    /// </summary>
    public float radius;

    //variables getter
    public Vector2 RawValue
    {
        get { return joyButton.transform.localPosition; }
        set
        {
            if (value.magnitude > radius)
            {
                value = value.normalized * radius;
            }
            joyButton.transform.localPosition = value;
        }
    }

    public Vector2 Value
    {
        get
        {
            var temp = (Vector2)joyButton.transform.localPosition;
            // Example: radius 50 and the knob at (25, -50) give (0.5, -1).
            temp.x *= (1f / radius);
            temp.y *= (1f / radius);
            return temp;
        }
    }

    private void Start()
    {
        // The knob ignores raycasts, so presses reach the object beneath it rather than the knob.
        joyButton.raycastTarget = false;
    }

    private void Update()
    {
        
    }

    private void OnEnable()
    {
        joyButton.transform.localPosition = Vector2.zero;
    }

    private void OnDisable()
    {
        joyButton.transform.localPosition = Vector2.zero;
    }

    //this is for Drag
    public void OnDrag(PointerEventData eventData)
    {
        Vector2 localPos;
        // Converts the screen point into the background's local space using the camera that
        // received the press; it skips the move if that fails.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(joyBackground.rectTransform, eventData.position, eventData.pressEventCamera, out localPos))
        {
            if (localPos.magnitude > radius)
            {
                localPos = localPos.normalized * radius;
            }
            joyButton.transform.localPosition = localPos;
        }
    }

    //this is for touch/click, it moves the joybutton to the touched point like a drag
    public void OnPointerDown(PointerEventData eventData) { OnDrag(eventData); }

    //when released, the joybutton goes back to the center
    public void OnPointerUp(PointerEventData eventData)
    {
        Vector2 localPos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(joyBackground.rectTransform, eventData.position, eventData.pressEventCamera, out localPos))
        {
            joyButton.transform.localPosition = Vector3.zero;
        }
    }
}
