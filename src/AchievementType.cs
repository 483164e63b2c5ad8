// Ordered: the code steps from one to the next.
public enum AchievementType
{
    None,
    Ten,
    Twenty,
    Thirty,
    Forty,
    Fifty,
    Sixty,
    Seventy,
    Eighty,
    Ninety,
    Hundred,
    MaxCnt,
}

public enum LeaderboardType
{
    Score,
    CreateCharacter,
}
