// This file is auto-generated.  Do not modify or move this file.


public static class GPGSIds {
    /// <summary>
    /// Because this is a const, its value is compiled into callers, which must be rebuilt after a
    /// change.
    /// </summary>
    public const string leaderboard_leaderboard = "YOUR_LEADERBOARD_ID";
}
