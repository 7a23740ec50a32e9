/*
 * Takes pointer presses on a UI element and sends them, like any OnDrag call, to PlaceCursor.
 * PlaceCursor logs the pointer's screen position next to the element's position, read from the
 * RectTransform cached in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HsvBoxSelector : MonoBehaviour, IPointerDownHandler
{
    public HSVDragger dragger;

    RectTransform rectTransform;

    // Use this for initialization
    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void PlaceCursor(PointerEventData eventData)
    {
        var position = eventData.position;
        Debug.Log(position + " " + rectTransform.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        PlaceCursor(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        PlaceCursor(eventData);
    }
}
