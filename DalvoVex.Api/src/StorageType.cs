/*
 * Declares storageType; Unknown is zero, so an unset value reads as Unknown.
 */
using Newtonsoft.Json;

namespace DalvoVex.Api
{
    public enum storageType
    {
        Unknown,
        Personal,
        Guild
    }
}
