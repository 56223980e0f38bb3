// Stand-in for the asset store joystick control: the thumb's offset from the control's centre,
// from the pointer it receives, over half its width, each axis in -1..1.
using UnityEngine;
using UnityEngine.EventSystems;

public class UltimateJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    Vector2 _position;

    public Vector2 GetPosition() { return _position; }

    public void OnPointerDown(PointerEventData eventData) { Move(eventData.position); }
    public void OnDrag(PointerEventData eventData) { Move(eventData.position); }
    public void OnPointerUp(PointerEventData eventData) { _position = Vector2.zero; }

    void Move(Vector2 pointer)
    {
        RectTransform rect = (RectTransform)transform;
        float radius = rect.sizeDelta.x / 2;
        Vector2 offset = pointer - (Vector2)rect.position;
        _position = new Vector2(Mathf.Clamp(offset.x / radius, -1, 1), Mathf.Clamp(offset.y / radius, -1, 1));
    }
}
