/*
 * A single no-argument callback, OnPartDrilled, for implementers that track drilled parts.
 */
namespace Construction
{
    public interface ITunnelListener
    {
        void OnPartDrilled();
    }
}
