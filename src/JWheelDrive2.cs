/*
 * Enum of three choices; Front2, valued zero, is the default.
 */
using UnityEngine;

public enum JWheelDrive2
{
    Front2,

    Back2,

    All2
}
