/*
 * Separate contracts for objects that take Update, LateUpdate or FixedUpdate calls from a manager.
 */
namespace AS
{
    public interface ManagerUpdate
    {
        void Update();
    }

    public interface ManagerLateUpdate
    {
        void LateUpdate();
    }

    public interface ManagerFixedUpdate
    {
        void FixedUpdate();
    }
}
