namespace TimePilot
{
    /// <summary>
    /// What the tracker saw at its last check.
    /// </summary>
    internal enum AlibreState
    {
        NotRunning,
        Running,
        Active,
    }
}
