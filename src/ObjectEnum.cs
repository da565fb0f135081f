using UnityEngine;

/// <summary>
/// One slot of a pattern line; NONE, value 0, is the empty slot.
/// </summary>
public enum ObjectEnum
{
    NONE,
    COIN,
    TRIOLET,
    OBSTACLE,
    DESTRUCTIBLE_OBSTACLE,
    DESTRUCTIBLE_OBSTACLE_GOLD,
    RED_JEWEL,
    GREEN_JEWEL,
    BLUE_JEWEL,
    YELLOW_JEWEL,
    RANDOM_JEWEL,
    FOG_MALUS,
    CONFUSION_MALUS,
    SLOW_MALUS,
}
