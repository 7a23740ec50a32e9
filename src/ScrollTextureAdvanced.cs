/*
 * Scrolls several named textures of one chosen material slot, each at its own speed.
 */
using UnityEngine;

public class ScrollTextureAdvanced : MonoBehaviour
{
    public int MaterialIndex;
    private Material mat;
    public string[] ShaderTextureName = new string[1] { "_MainTex" };
    public Vector2[] ScrollSpeeds = new Vector2[1] { new Vector2(1,1) };

    void Start()
    {
        mat = GetComponent<MeshRenderer>().materials[MaterialIndex];
    }

    void Update()
    {
        // ScrollSpeeds is read with the same index, so it needs at least as many entries as
        // ShaderTextureName.
        for (int i = 0; i < ShaderTextureName.Length; i++)
        {
            mat.SetTextureOffset(ShaderTextureName[i], Time.time * ScrollSpeeds[i]);
        }
    }
}
