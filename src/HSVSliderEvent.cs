/*
 * A UnityEvent that passes a Color to its listeners.
 */
using UnityEngine;

public class HSVSliderEvent : UnityEngine.Events.UnityEvent<Color>
{
    void Start()
    {

    }

    void Update()
    {

    }
}
