using Newtonsoft.Json;

namespace DalvoVex.Api
{
    /// <summary>
    /// What became of a shown ad; Impress is 0 and the default.
    /// </summary>
    public enum adStatus
    {
        Impress,
        Click,
        Complete,
        Skip,
        Fail,
    }
}
