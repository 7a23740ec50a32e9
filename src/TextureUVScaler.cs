/*
 * Tiles the main texture by the x and y scale of this object or its parent, so an object scaled 4
 * by 2 repeats it 4 by 2 times.
 */
using UnityEngine;

public class TextureUVScaler : MonoBehaviour
{
    public bool UseParentScale;

    private Material mat;

    private void Start()
    {
        mat = GetComponent<MeshRenderer>().material;
        if (UseParentScale)
            mat.SetTextureScale("_MainTex", transform.parent.localScale);
        else
            mat.SetTextureScale("_MainTex", transform.localScale);
    }
}
