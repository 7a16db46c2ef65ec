using Newtonsoft.Json;

namespace DalvoVex.Api
{
    /// <summary>
    /// Where in the game an ad is placed; Unknown is 0 and the default.
    /// </summary>
    public enum adPlacement
    {
        Unknown,
        Lobby,
        Shop,
        Stage,
        Quest,
    }
}
