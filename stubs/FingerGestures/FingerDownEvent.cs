// Replacement of FingerGestures' finger-down event.
public class FingerDownEvent
{
    public Finger Finger;
}
