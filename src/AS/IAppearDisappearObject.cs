/*
 * Contract for objects that disappear on request, optionally unconditionally.
 */
namespace AS
{
    public interface IAppearDisappearObject
    {
        void DisAppear(bool isUnconditional = false);
    }
}
