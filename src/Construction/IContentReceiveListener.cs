/*
 * A single callback that passes the received ContentType to the implementer.
 */
namespace Construction
{
    public interface IContentReceiveListener
    {
        void OnContentReceive(ContentType contentType);
    }
}
