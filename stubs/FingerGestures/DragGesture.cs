// Replacement of FingerGestures' drag gesture: the finger's position in screen pixels.
using UnityEngine;

public class DragGesture
{
    public Vector2 Position;
}
