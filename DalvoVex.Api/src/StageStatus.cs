/*
 * Declares stageStatus, numbered in order from Start as zero to Error as six.
 */
using Newtonsoft.Json;

namespace DalvoVex.Api
{
    public enum stageStatus
    {
        Start,
        Win,
        Lose,
        Draw,
        Quit,
        Timeout,
        Error,
    }
}
