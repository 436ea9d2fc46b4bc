/*
 * A single no-argument Action method exposed by story-related implementers.
 */
namespace Construction
{
    public interface IStoryAction
    {
        void Action();
    }
}
