namespace Construction
{
    /// <summary>
    /// The names of the tracked vehicles' movement axes.
    /// </summary>
    public static class ExcavatorInputManager
    {
        public static string movingVerticalName = "ExcavatorMovingVertical";
        public static string movingHorizontalName = "ExcavatorMovingHorizontal";
    }
}
