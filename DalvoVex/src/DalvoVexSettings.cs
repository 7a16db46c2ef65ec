/// <summary>
/// Built-in defaults that the remote settings fall back to.
/// </summary>
public static class DalvoVexSettings
{
    public const int DeferredSendIntervalSec = 60;
}
