/// <summary>
/// Message keys: two hints, five taunts (three of them TAUNT_3 variants), five help lines, four
/// good lines, two level preview keys and a win key.
/// </summary>
public enum LeadAwayMessage
{
    // Once
    HINT_6,
    HINT_7,

    // 5 Repeatables
    TAUNT_1,
    TAUNT_2,
    TAUNT_3_Scrapyard,
    TAUNT_3_Staduim,
    TAUNT_3_ShoppingMall,

    // 5 Repeatable
    HELP_1,
    HELP_2,
    HELP_3,
    HELP_4,
    HELP_5,

    // 4 Repeatables
    GOOD_1,
    GOOD_2,
    GOOD_3,
    GOOD_4,

    LEVEL_PREVIEW,
    LEVEL_PREVIEW_FINISHED,

    YOU_WIN
}
