namespace BelmeRix
{
    /// <summary>
    /// Idle is 0, so an unset status field reads as Idle.
    /// </summary>
    public enum BelmeRixStatus
    {
        Idle,
        Gaming,
        Wait,
        Guide,
        UpGrade,
        GameOver
    }
}
