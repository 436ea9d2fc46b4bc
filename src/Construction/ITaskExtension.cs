/*
 * A pair of no-argument hooks for the start and the finish of a task.
 */
namespace Construction
{
    public interface ITaskExtension
    {
        void StartTask();
        void FinishTask();
    }
}
