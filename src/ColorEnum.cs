/*
 * Lists three colors plus NONE, which is zero and so every field's default.
 */
using UnityEngine;

public enum ColorEnum
{
    NONE,
    RED,
    GREEN,
    BLUE,
}
