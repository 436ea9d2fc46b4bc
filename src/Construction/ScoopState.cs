/*
 * Four states numbered implicitly from zero, so Initialed is the default.
 */
namespace Construction
{
    public enum ScoopState
    {
        Initialed,
        Upped,
        Filled,
        Downed
    }
}
