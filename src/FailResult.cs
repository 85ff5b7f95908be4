/// <summary>
/// How a level was lost; LevelOverViewModel shows the matching fail picture.
/// </summary>
public enum FailResult
{
    Normall,
    CoverFace,
    Chase,
    Embarrass,
    Dance,
    Rise,
}

/// <summary>
/// How a level was won: Passed is the last level, which ends the whole game.
/// </summary>
public enum SuccessResult
{
    Normal,
    Passed,
}
