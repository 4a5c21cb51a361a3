/*
 * Defines commodity and container kinds, both starting at 1, so the default value 0 matches no
 * member.
 */
using UnityEngine;

public enum CommdityType//商品种类
{
    Cup = 1,
    Paper = 2,
    HandWash = 3,
    Package = 4,
    Candy = 5,
    Blower = 6
}
public enum ContinaerType//装产品的容器种类
{
    BAG = 1,
    BOX = 2,
    BOTTLE = 3
}
