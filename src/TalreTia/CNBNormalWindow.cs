namespace TalreTia
{
    /// <summary>
    /// The normal window layer, "Window(Normal)" (WindowManager layer 10).
    /// </summary>
    public class CNBNormalWindow : CNBWindowLayer<CNBNormalWindow>
    {
        public CNBNormalWindow() : base(10)
        {
        }
    }
}
