/*
 * An empty common base with separate pause and unpause contracts, so a class can implement either
 * one alone.
 */
namespace AS
{
    public interface IPauseResumeBase
    {
    }

    public interface IPause : IPauseResumeBase
    {
        void Pause();
    }

    public interface IUnPause : IPauseResumeBase
    {
        void UnPause();
    }
}
