/*
 * Abstract transport that Http drives: connect starts a request, status is polled every frame, and
 * progress, data or error are read depending on the status it returns.
 */
namespace Dorbetor
{
    public abstract class HttpConnector
    {
        public delegate HttpConnector Creater();

        public enum Status
        {
            WAIT,
            WORKING,
            LOADED,
            ERROR,
        }

        public abstract void connect(HttpHandler handler);

        public abstract HttpConnector.Status status();

        public abstract float progress();

        public abstract byte[] data();

        public abstract int error();
    }
}
