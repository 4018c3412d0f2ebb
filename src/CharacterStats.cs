/// <summary>
/// Six state values, from NORMAL through RESPAWN.
/// </summary>
public enum CharacterStats
{
    NORMAL,
    SPAWNING,
    RESET_POSITION,
    LEVELUP_SPAWN,
    LEVELUP_DESPAWN,
    RESPAWN
}
