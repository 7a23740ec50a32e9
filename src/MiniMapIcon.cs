/*
 * Gives a world object its own minimap sprite: a separate, unparented GameObject lying flat at a
 * fixed height of 580 on layer 12. Non-static icons follow the owner's XZ position and yaw every
 * frame. The owner's enable, disable and destroy events are passed on to the icon.
 */
using UnityEngine;

public class MiniMapIcon : MonoBehaviour {

    public Sprite sprite;
    public float Size = 1;
    public int OrderInLayer;
    public bool Static = true;
    GameObject Icon;
    SpriteRenderer spriteRenderer;

    void Start () {

        Icon = new GameObject(transform.name + "MiniMap_Icon");
        Icon.transform.position = new Vector3(transform.position.x, 580, transform.position.z);
        Icon.transform.rotation = Quaternion.Euler(90, 0, 0);
        // Size sets the icon scale, multiplied by 5, and is also passed on to the added Gizmo.
        Icon.transform.localScale = Vector3.one * Size * 5;
        Icon.layer = 12;

        spriteRenderer = Icon.AddComponent<SpriteRenderer>();
        spriteRenderer.sprite = sprite;
        spriteRenderer.sortingOrder = OrderInLayer;

        Gizmo gizmo = Icon.AddComponent<Gizmo>();
        gizmo.Size = Size;

    }

    void Update() {

        if (!Static) {
            Icon.transform.position = new Vector3(transform.position.x, 580, transform.position.z);
            Icon.transform.rotation = Quaternion.Euler(90, transform.rotation.eulerAngles.y, 0);
        }

	}

    void OnDestroy () {

        // The icon is not a child of this object, so it has to be destroyed explicitly or it would
        // remain in the scene.
        Destroy(Icon);        

	}

    void OnEnable() {

        // The null check is needed because OnEnable runs before Start on the first enable, when
        // the icon does not exist yet.
        if (Icon) Icon.SetActive(true);

    }

    void OnDisable() {

        if (Icon) Icon.SetActive(false);

    }

}
