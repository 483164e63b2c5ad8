/*
 * Enumerations naming server environments, server kinds and network transport protocols.
 */
namespace AS
{
    public enum GameServerType
    {
        Dev,
        DQ,
        LIVE,
    }

    public enum ServerType
    {
        Game,
    }

    public enum NetworkType
    {
        TCP,
        HTTP,
    }
}
