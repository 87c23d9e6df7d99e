// Replacement of FingerGestures' finger-up detector: OnFingerUp to its target when finger 0 goes up.
using UnityEngine;

public class FingerUpDetector : MonoBehaviour
{
    public GameObject MessageTarget;

    private void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            MessageTarget.SendMessage("OnFingerUp", new FingerUpEvent(), SendMessageOptions.DontRequireReceiver);
        }
    }
}
