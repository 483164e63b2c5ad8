/*
 * Selects which AES key EncryptionUtility derives; File is the only choice.
 */
namespace AS
{
    public enum EncryptType
    {
        File,
    }
}
