/*
 * Gender choices, with None as the default value zero.
 */
namespace AS
{
    public enum Gender
    {
        None,
        Male,
        Female,
    }
}
