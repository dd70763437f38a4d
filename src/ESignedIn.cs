/*
 * Sign-in status: signed in, not signed in, or still pending.
 */
using UnityEngine;


public enum ESignedIn
{
    SIGNED_IN,
    NOT_SIGNED_IN,
    PENDING,
}
