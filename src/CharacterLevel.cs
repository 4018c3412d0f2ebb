/// <summary>
/// Five character levels, from LV_1_WHITE up to LV_5_RED.
/// </summary>
public enum CharacterLevel
{
    LV_1_WHITE,
    LV_2_YELLOW,
    LV_3_GREEN,
    LV_4_BLUE,
    LV_5_RED
}
