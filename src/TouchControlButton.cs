/*
 * Steers while a pointer is over the button. Entering starts steering right or left according to
 * SteerRight, and leaving stops that side, so a finger can slide between the two buttons.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchControlButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public IngameUI ingameUI;
    public bool SteerRight = true;

    public void OnPointerEnter(PointerEventData data)
    {
        if (SteerRight)
            ingameUI.ClickingSteerRight();
        else
            ingameUI.ClickingSteerLeft();
    }

    public void OnPointerExit(PointerEventData data)
    {
        if (SteerRight)
            ingameUI.ReleasingSteerRight();
        else
            ingameUI.ReleasingSteerLeft();
    }
}
