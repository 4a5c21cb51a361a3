/*
 * Separates Vagetable (1) from Meat (2); the default value 0 names neither.
 */
using UnityEngine;

public enum CookType//工具种类，蔬菜、荤菜
{
    Vagetable = 1,
    Meat = 2,
}
