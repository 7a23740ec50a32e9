/*
 * Turns a hierarchy into tabs: child 0 holds the buttons, and each later child is the page for the
 * button one index lower. Start wires the buttons and opens ActiveStartTab, where -1 or lower
 * opens none. ActivateTab hides every page, shows the chosen one and disables its button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TabbedView : MonoBehaviour
{
    public int ActiveStartTab;
    [SerializeField] [HideInInspector] private List<Button> TabButtons;
    [HideInInspector] public int SelectedTab;

    private void Start()
    {
        SetButtonListeners();
        if (ActiveStartTab > -1)
            ActivateTab(ActiveStartTab);
    }

    public void ActivateTab(int Index)
    {
        SelectedTab = Index;
        DeactivateAllTabs();
        transform.GetChild(Index + 1).gameObject.SetActive(true);
        TabButtons[Index].interactable = false;
    }

    public void SetButtonListeners()
    {
        TabButtons = new List<Button>(transform.GetChild(0).childCount);
        for (var i = 0; i < transform.GetChild(0).childCount; i++)
        {
            var button = transform.GetChild(0).GetChild(i).GetComponent<Button>();
            TabButtons.Add(button);
            button.onClick.RemoveAllListeners();
            // Copying i gives each listener its own index; capturing i directly would give all of
            // them the loop's final value.
            var id = i;

            button.onClick.AddListener(delegate { ActivateTab(id); });
        }

        if (TabButtons.Count != transform.childCount - 1)
            Debug.LogError("TabButtons Count not equal to TabView Count!");
    }

    private void DeactivateAllTabs()
    {
        for (var i = 1; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
            TabButtons[i - 1].interactable = true;
        }
    }
}
