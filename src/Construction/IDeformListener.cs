/*
 * A single no-argument callback, OnDeformed, that lets implementers react to deformation.
 */
namespace Construction
{
    public interface IDeformListener
    {
        void OnDeformed();
    }
}
