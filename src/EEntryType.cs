/*
 * How entries are placed: spread evenly, spread randomly, or all in one random spot.
 */
using UnityEngine;

public enum EEntryType
{
    SPREAD_EVENLY,
    SPREAD_RANDOMLY,
    ALL_IN_ONE_RANDOM
}
