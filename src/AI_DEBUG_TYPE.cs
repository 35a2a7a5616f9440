/// <summary>
/// Selects which AI debug output is shown: none, state or skill.
/// </summary>
public enum AI_DEBUG_TYPE
{
    NONE,
    STATE,
    SKILL,
}
