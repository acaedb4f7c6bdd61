// Stand-in for the host program (FTM.Shared): event arguments carrying one value.
namespace FTM.Shared
{
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
