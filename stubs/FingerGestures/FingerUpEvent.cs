// Replacement of FingerGestures' finger-up event (callers read none of its members).
public class FingerUpEvent
{
}
