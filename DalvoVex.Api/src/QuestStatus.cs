/*
 * Declares questStatus, numbered from Accept as zero to Timeover as four.
 */
using Newtonsoft.Json;

namespace DalvoVex.Api
{
    public enum questStatus
    {
        Accept,
        Clear,
        Fail,
        Abandon,
        Timeover
    }
}
