// Replacement of FingerGestures' finger: where the finger is, in screen pixels.
using UnityEngine;

public class Finger
{
    public Vector2 Position;
}
