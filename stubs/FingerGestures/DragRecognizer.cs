// Replacement of FingerGestures' drag recognizer: OnDrag to its target while finger 0 is down and moves.
using UnityEngine;

public class DragRecognizer : MonoBehaviour
{
    public GameObject EventMessageTarget;
    private Vector2 _lastPosition;

    private void Update()
    {
        Vector2 position = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            _lastPosition = position;
        }
        else if (Input.GetMouseButton(0) && position != _lastPosition)
        {
            _lastPosition = position;
            EventMessageTarget.SendMessage("OnDrag", new DragGesture { Position = position }, SendMessageOptions.DontRequireReceiver);
        }
    }
}
