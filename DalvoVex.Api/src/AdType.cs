using Newtonsoft.Json;

namespace DalvoVex.Api
{
    /// <summary>
    /// The kind of ad watched; Unknown is 0 and the default.
    /// </summary>
    public enum adType
    {
        Unknown,
        Banner,
        Interstitial,
        Rewarded,
    }
}
