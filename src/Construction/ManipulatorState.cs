/*
 * Implicit values are Up 0, Down 1 and Zero 2, so the default is Up, not Zero.
 */
namespace Construction
{
    public enum ManipulatorState
    {
    Up,
    Down,
    Zero
    }
}
