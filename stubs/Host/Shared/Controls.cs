// Stand-in for the host program (FTM.Shared.Controls): the progress dialog callback.
namespace FTM.Shared.Controls
{
    public interface IProgressCallback
    {
        void Increment(int value);
        void SetPosition(int position);
    }
}
