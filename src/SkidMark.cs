/*
 * Draws a skid strip behind one wheel. On each frame the wheel skids on the ground, SpawnSkidMark
 * takes a pooled mark and gives it a new quad. The quad joins the previous segment's trailing
 * edge, kept in lastPos, to the wheel's current position. Marks live under one parent object per
 * wheel name: the first Start fills it with 1100 inactive marks, and later Starts adopt the ones
 * already there. Start reads VehicleManager.Vehicle, so a car must already be spawned when it
 * runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkidMark : MonoBehaviour
{
    /// <summary>
    /// Every GetGroundHit call fills this; SpawnSkidMark reads its normal to roll the strip to
    /// match the ground.
    /// </summary>
    private WheelHit hit;
    /// <summary>
    /// True means the next segment starts a fresh strip instead of joining lastPos. Update sets it
    /// whenever the wheel stops skidding or leaves the ground.
    /// </summary>
    private bool NewSkid = true;
    private float SkidMarkDestroyTime;
    public Material skidMaterial;
    public int Wheel;
    /// <summary>
    /// Trailing edge of the last segment: index 0 is the -markWidth side and index 1 is the
    /// +markWidth side.
    /// </summary>
    private Vector3[] lastPos = new Vector3[2];
    public float markWidth = 0.2f;
    private GameObject mark;
    private MeshFilter filter;
    public List<GameObject> pooledObjects = new List<GameObject>();
    /// <summary>
    /// Number of marks built up front, and only when no parent for this wheel name exists yet.
    /// </summary>
    private int pooledAmount = 1100;
    private Transform markParent;
    public bool willGrow;
    private Rigidbody vehicleRigid;

    private void Start()
    {
        vehicleRigid = VehicleManager.Vehicle.GetComponent<Rigidbody>();
        // The parent is found by name, so a wheel created later with the same name, such as after
        // a respawn, reuses the existing marks instead of building another 1100.
        if (GameObject.Find("SkidMark_" + gameObject.name) == null)
        {
            markParent = new GameObject("SkidMark_" + gameObject.name).transform;
            for (var i = 0; i < pooledAmount; i++)
            {
                NewMark();
                mark.transform.SetParent(markParent);
            }
        }
        else
        {
            markParent = GameObject.Find("SkidMark_" + gameObject.name).transform;
            for (var i = 0; i < markParent.childCount; i++)
            {
                markParent.GetChild(i).gameObject.SetActive(false);
                pooledObjects.Add(markParent.GetChild(i).gameObject);
            }
        }
    }

    private void Update()
    {
        // A mark is laid on any frame where the handbrake is on or grip is lost, but only while
        // the wheel collider touches ground.
        if (
            (Driving.Handbrake && GetComponent<WheelCollider>().GetGroundHit(out hit)) ||
            (Driving.WheelLostGrip && GetComponent<WheelCollider>().GetGroundHit(out hit))
        )
            SpawnSkidMark();
        if (
            (!Driving.Handbrake && !Driving.WheelLostGrip) || !GetComponent<WheelCollider>().GetGroundHit(out hit)
        )
            NewSkid = true;
    }

    private void NewMark()
    {
        // Builds an inactive mark with a mesh filter, a renderer and DestroySkidMark, and adds it
        // to the pool; Start then parents it.
        mark = new GameObject("Mark");
        mark.AddComponent<MeshFilter>();
        filter = mark.GetComponent<MeshFilter>();
        mark.AddComponent<MeshRenderer>();
        mark.AddComponent<DestroySkidMark>();
        mark.SetActive(false);
        pooledObjects.Add(mark);
    }

    public void SpawnSkidMark()
    {
        GetComponent<WheelCollider>().GetGroundHit(out hit);
        mark = GetPooledSkidMark();
        filter = mark.GetComponent<MeshFilter>();
        var msh = new Mesh();
        var vertices = new Vector3[4];
        var triangles = new int[6];
        // A fresh strip only fixes its starting edge. Vertices 0 and 3 fall on one point and 1 and
        // 2 on the other, so this quad has no area and serves to seed lastPos.
        if (NewSkid)
        {
            // Each corner starts from the wheel's x and z at the ray hit's height. It is then
            // offset sideways by markWidth and 0.01 up, turned by the wheel's pitch and yaw and by
            // the roll of the ground normal.
            vertices[0] = new Vector3(transform.position.x, Driving.WheelRayhits[Wheel].point.y, transform.position.z) +
                          Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y,
                              Quaternion.LookRotation(hit.normal).eulerAngles.z) * new Vector3(markWidth, 0.01f, 0);
            vertices[1] = new Vector3(transform.position.x, Driving.WheelRayhits[Wheel].point.y, transform.position.z) +
                          Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y,
                              Quaternion.LookRotation(hit.normal).eulerAngles.z) * new Vector3(-markWidth, 0.01f, 0);
            vertices[2] = new Vector3(transform.position.x, Driving.WheelRayhits[Wheel].point.y, transform.position.z) +
                          Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y,
                              Quaternion.LookRotation(hit.normal).eulerAngles.z) * new Vector3(-markWidth, 0.01f, 0);
            vertices[3] = new Vector3(transform.position.x, Driving.WheelRayhits[Wheel].point.y, transform.position.z) +
                          Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y,
                              Quaternion.LookRotation(hit.normal).eulerAngles.z) * new Vector3(markWidth, 0.01f, 0);
            lastPos[0] = vertices[2];
            lastPos[1] = vertices[3];
            NewSkid = false;
        }
        else
        {
            // The old trailing edge becomes this segment's start, swapped so +markWidth points
            // stay at 0 and 3 and -markWidth points at 1 and 2. This keeps the strip joined with
            // no gaps.
            vertices[1] = lastPos[0];
            vertices[0] = lastPos[1];
            vertices[2] = new Vector3(transform.position.x, Driving.WheelRayhits[Wheel].point.y, transform.position.z) +
                          Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y,
                              Quaternion.LookRotation(hit.normal).eulerAngles.z) * new Vector3(-markWidth, 0.01f, 0);
            vertices[3] = new Vector3(transform.position.x, Driving.WheelRayhits[Wheel].point.y, transform.position.z) +
                          Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y,
                              Quaternion.LookRotation(hit.normal).eulerAngles.z) * new Vector3(markWidth, 0.01f, 0);
            lastPos[0] = vertices[2];
            lastPos[1] = vertices[3];
        }

        // Two triangles, 0-1-2 and 2-3-0, cover the quad.
        triangles[0] = 0;
        triangles[1] = 1;
        triangles[2] = 2;
        triangles[3] = 2;
        triangles[4] = 3;
        triangles[5] = 0;
        msh.vertices = vertices;
        msh.triangles = triangles;
        msh.RecalculateNormals();
        var uv = new Vector2[4];
        // u is 1 on the +markWidth side and 0 on the other. v grows with segment length in world
        // units, so the texture repeats once per unit; a half-unit segment gets v = 0.5.
        uv[0] = new Vector2(1, 0);
        uv[1] = new Vector2(0, 0);
        uv[2] = new Vector2(0, Vector3.Distance(vertices[1], vertices[2]) / 1);
        uv[3] = new Vector2(1, Vector3.Distance(vertices[0], vertices[3]) / 1);
        msh.uv = uv;
        // The mark's previous mesh is freed, so reusing pooled marks doesn't pile up meshes.
        Destroy(filter.sharedMesh);
        filter.mesh = msh;
        mark.GetComponent<MeshRenderer>().material = skidMaterial;
        // Marks only become free once they are inactive; GetPooledSkidMark never takes back an
        // active one.
        mark.GetComponent<DestroySkidMark>().Destroy(5);
    }

    /// <summary>
    /// Returns the first inactive mark, switched on. When all are in use, it builds a new one under
    /// markParent and adds it, so the pool can keep growing.
    /// </summary>
    private GameObject GetPooledSkidMark()
    {
        for (var i = 0; i < pooledObjects.Count; i++)
            if (!pooledObjects[i].activeInHierarchy)
            {
                pooledObjects[i].SetActive(true);
                return pooledObjects[i];
            }

        mark = new GameObject("Mark");
        mark.AddComponent<MeshFilter>();
        filter = mark.GetComponent<MeshFilter>();
        mark.AddComponent<MeshRenderer>();
        mark.AddComponent<DestroySkidMark>();
        mark.transform.SetParent(markParent);
        pooledObjects.Add(mark);
        return mark;
    }
}
