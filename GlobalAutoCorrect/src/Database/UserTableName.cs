namespace GlobalAutoCorrect.Database
{
    /// <summary>
    /// The user tables, each named exactly as its table.
    /// </summary>
    public enum UserTableName
    {
        AutoCorrections,
        IAC_banned,
        CorrectionHistory,
        CorrectionCount
    }
}
