/*
 * Shows one of four store lists at a time. Each public tab method picks an index from 0 to 3, and
 * SetContentActive hides all lists, shows that one and makes it the scroll view's content.
 */
using UnityEngine;
using UnityEngine.UI;

public class StorePanel : MonoBehaviour
{
    public Text SceneLabel;
    public ScrollRect scrollRect;
    public RectTransform[] StoreLists = new RectTransform[4];
    public string[] ListNames = new string[4];

    private void Start()
    {
    }

    public void Tuning()
    {
        SetContentActive(0);
    }

    public void Accessories()
    {
        SetContentActive(1);
    }

    public void Store()
    {
        SetContentActive(2);
    }

    public void Packs()
    {
        SetContentActive(3);
    }

    /// <summary>
    /// ListIndex must be below StoreLists.Length, and every entry must be assigned, since each one
    /// is touched.
    /// </summary>
    private void SetContentActive(int ListIndex)
    {
        for (var i = 0; i < StoreLists.Length; i++)
            StoreLists[i].gameObject.SetActive(false);

        StoreLists[ListIndex].gameObject.SetActive(true);
        scrollRect.content = StoreLists[ListIndex];
    }
}
