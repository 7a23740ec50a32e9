/*
 * Scrolls this renderer's main texture; the offset is elapsed time times speed, so speed 1 gives
 * offset 3 after 3 s.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour
{
    private Material mat;
    public float ScrollSpeedX = 1f;
    public float ScrollSpeedY = 1f;

    void Start()
    {
        mat = GetComponent<MeshRenderer>().material;
    }

    void Update()
    {
        mat.SetTextureOffset("_MainTex", Time.time * new Vector2(ScrollSpeedX, ScrollSpeedY));
    }
}
