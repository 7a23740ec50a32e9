/*
 * Calls the method named Method on Target when a collider with a tag in TagFilter enters; the
 * break gives one call even if several tags match.
 */
using UnityEngine;

public class Trigger : MonoBehaviour
{
    public GameObject Target;
    public string Method;
    public string[] TagFilter = new string[1];

    private void OnTriggerEnter(Collider other)
    {
        for (var i = 0; i < TagFilter.Length; i++)
            if (other.CompareTag(TagFilter[i]))
            {
                Target.SendMessage(Method, SendMessageOptions.DontRequireReceiver);
                break;
            }
    }
}
