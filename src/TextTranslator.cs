/*
 * Shows English or German text on either a UI Text or a TextMesh, picked by the TextMesh flag in
 * Start. It rewrites the text on every GUI event, so language changes show without a reload.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextTranslator : MonoBehaviour
{
    public bool TextMesh;
    public string TextInEnglish;
    public string TextInGerman;
    private Text text;
    private UnityEngine.TextMesh textMesh;

    private void Start()
    {
        if (TextMesh)
            textMesh = GetComponent<TextMesh>();
        else
            text = GetComponent<Text>();
    }

    private void OnGUI()
    {
        // Only 0 (English) and 1 (German) are handled; any other value leaves the text as it is.
        switch (Options.Language)
        {
            case 0:
                if (TextMesh)
                    textMesh.text = TextInEnglish;
                else
                    text.text = TextInEnglish;
                break;
            case 1:
                if (TextMesh)
                    textMesh.text = TextInGerman;
                else
                    text.text = TextInGerman;
                break;
        }
    }
}
