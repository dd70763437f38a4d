/*
 * Stages of a splat display that moves to the boss, shows, hides, then moves to the player.
 */
using UnityEngine;

public enum BossSplatDisplayStage
{
    MOVING_TO_BOSS,
    SHOWING,
    SHOWN,
    HIDING,
    MOVING_TO_PLAYER,
    HIDDEN
}
