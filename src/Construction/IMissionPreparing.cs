/*
 * A pair of no-argument hooks for starting and finishing a mission.
 */
namespace Construction
{
    public interface IMissionPreparing
    {
        void StartMission();
        void FinishMission();
    }
}
