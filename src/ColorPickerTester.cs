using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ColorPickerTester : MonoBehaviour
{
    public Renderer renderer;
    public HSVPicker picker;

    // Use this for initialization
    void Start()
    {
        // Keeps the renderer's color in step with later picker changes.
        picker.onValueChanged.AddListener(color =>
        {
            renderer.material.color = color;
        });
        // Applies the starting color.
        renderer.material.color = picker.currentColor;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
