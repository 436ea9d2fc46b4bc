/*
 * A single no-argument callback, OnContentLose, that lets implementers react to losing content.
 */
namespace Construction
{
    public interface IContentLose
    {
        void OnContentLose();
    }
}
