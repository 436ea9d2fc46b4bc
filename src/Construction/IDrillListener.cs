/*
 * Two no-argument callbacks, one for entering a drill zone and one for finishing drilling.
 */
namespace Construction
{
    public interface IDrillListener
    {
        void OnEnterDrillZone();
        void OnDrilled();
    }
}
