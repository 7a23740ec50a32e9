/*
 * Moves Bar sideways every frame, in edit mode too, to show Value.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class ProgressBar : MonoBehaviour
{
    public RectTransform Bar;
    [Range(0f, 1f)]public float Value;

    private void Update()
    {
        // For rect width w: Value 0 gives x = -2w, Value 1 gives x = -w.
        Bar.localPosition = new Vector3(Mathf.Lerp(-transform.GetComponent<RectTransform>().rect.width, 0, Value) - transform.GetComponent<RectTransform>().rect.width, transform.GetComponent<RectTransform>().rect.y, transform.GetComponent<RectTransform>().rect.height);
    }
}
