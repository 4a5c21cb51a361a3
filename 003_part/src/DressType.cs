/*
 * Lists four cosmetic and jewelry categories numbered 0 to 3, so LipStick is the default value.
 */
using UnityEngine;
public enum DressType//工具种类
{
    LipStick = 0,
    EyeShadow = 1,
    Foundation = 2,
    Jewelry = 3,

}
