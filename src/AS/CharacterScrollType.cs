/*
 * Two kinds of character list slot: Plus and Character.
 */
namespace AS
{
    public enum CharacterScrollType
    {
        Plus,
        Character,
    }
}
