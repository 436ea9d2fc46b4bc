/*
 * A single no-argument callback, OnPlaceFinished, that signals placing has finished.
 */
namespace Construction
{
    public interface IPlaceListener
    {
        void OnPlaceFinished();
    }
}
