/*
 * Empty marker interface; implementers take on no members.
 */
namespace AS
{
    public interface ICSVLoader
    {
    }
}
