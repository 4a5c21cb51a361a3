/*
 * Declares clothing categories with fixed integer values: BOY is 0 and GRIL is 1.
 */
using UnityEngine;

public enum ClothesType//工具种类，0为男装，1为女装
{
    BOY = 0,
    GRIL = 1,
}
