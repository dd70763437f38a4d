/*
 * Entry point animation positions: out, incoming, in and outgoing.
 */
using UnityEngine;

public enum EEntryPointAnimationPosition
{
    ANIM_OUT,
    ANIM_INCOMING,
    ANIM_IN,
    ANIM_OUTGOING,
}
