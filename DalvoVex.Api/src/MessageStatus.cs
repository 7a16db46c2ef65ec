/*
 * Declares messageStatus, numbered from Impress as zero to Interact as three.
 */
using Newtonsoft.Json;

namespace DalvoVex.Api
{
    public enum messageStatus
    {
        Impress,
        Open,
        Dismiss,
        Interact,
    }
}
