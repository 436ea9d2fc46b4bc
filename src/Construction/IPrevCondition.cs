/*
 * A single predicate whose implementers return whether their condition currently holds.
 */
namespace Construction
{
    public interface IPrevCondition
    {
        bool CheckCondition();
    }
}
