/*
 * Declares equipStatus; Equip is zero and therefore its default value.
 */
using Newtonsoft.Json;

namespace DalvoVex.Api
{
    public enum equipStatus
    {
        Equip,
        Unequip,
    }
}
