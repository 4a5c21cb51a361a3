/*
 * Removes its game object with DestroyImmediate three seconds after Start, so a spawned tip clears
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TipsControl : MonoBehaviour
{

    void Start()
    {
        StartCoroutine(DestroySelf());
    }

    IEnumerator DestroySelf()
    {
        yield return new WaitForSeconds(3.0f);
        DestroyImmediate(gameObject);
    }
}
