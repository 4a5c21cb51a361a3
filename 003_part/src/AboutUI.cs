using UnityEngine;

/// <summary>
/// Empty panel script; the About screen has no behaviour of its own.
/// </summary>
public class AboutUI : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
