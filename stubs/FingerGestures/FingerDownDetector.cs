// Replacement of FingerGestures' finger-down detector: OnFingerDown to its target when finger 0 goes down.
using UnityEngine;

public class FingerDownDetector : MonoBehaviour
{
    public GameObject MessageTarget;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            FingerDownEvent e = new FingerDownEvent { Finger = new Finger { Position = Input.mousePosition } };
            MessageTarget.SendMessage("OnFingerDown", e, SendMessageOptions.DontRequireReceiver);
        }
    }
}
