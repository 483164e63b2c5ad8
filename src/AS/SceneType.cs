/*
 * Scene identifiers in declared order, starting with Logo at zero.
 */
namespace AS
{
    public enum SceneType
    {
        Logo,
        Title,
        Loading,
        Main,
    }
}
