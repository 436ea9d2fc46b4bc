/*
 * Direction of a task move with fixed values, where In is zero.
 */
namespace Construction
{
    public enum TaskMoveType
    {
        In = 0,
        Out = 1
    }
}
