namespace DalvoVex.Api
{
    /// <summary>
    /// Fixed words the SDK records in place of a value the game has not given yet.
    /// </summary>
    public static class DalvoVexKeyword
    {
        /// <summary>
        /// The character a joining player is recorded with before any real character exists.
        /// </summary>
        public const string _DUMMY_CHARACTER_ID_ = "_DUMMY_CHARACTER_ID_";
    }
}
