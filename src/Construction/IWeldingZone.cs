/*
 * A single no-argument callback, OnWeldingZone, for implementers that respond to a welding zone.
 */
namespace Construction
{
    public interface IWeldingZone
    {
        void OnWeldingZone();
    }
}
