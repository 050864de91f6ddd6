/// <summary>
/// Enums for fight audio states, obstacle kinds and six red or blue animal targets.
/// </summary>
public enum AudioState
{
    Fight_Ready = 0,
    Fighting1 = 1,
    Fighting2 = 2,
    ComeOut = 3,
    Fight_end = 4,
    Same_Team = 5,
}

public enum ObstaclesType
{
    Static = 0,
    Move = 1,
}

public enum TargetType
{
    Elephant_Red = 0,
    Elephant_Blue = 1,
    Tiger_Red = 2,
    Tiger_Blue = 3,
    Mouse_Red = 4,
    Mouse_Blue = 5,
}
