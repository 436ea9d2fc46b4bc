namespace Construction
{
    /// <summary>
    /// Shown instead of the lose screen after three failures in a row.
    /// </summary>
    public class ScreenAutoComplete : Screen
    {
    }
}
