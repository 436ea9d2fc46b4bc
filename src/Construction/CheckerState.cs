/*
 * Has the same two members as CheckState, and its default value is Check, not None.
 */
namespace Construction
{
    public enum CheckerState
    {
        Check,
        None
    }
}
