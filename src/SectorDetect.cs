/*
 * Draws a flat fan-shaped view cone that follows a target and is cut short by colliders on the
 * "Wall" layer. Init binds the target, renderer and size. After Init, Update rebuilds the mesh
 * every frame by casting one ray per degree across the angle and joining the rim points into a
 * triangle fan around a centre vertex. OnDespan stops the updates and drops the mesh so the next
 * Init starts fresh.
 */
using UnityEngine;

public class SectorDetect : MonoBehaviour
{

    private float angle = 60;
    private float range = 5;
    private int segments = 50;

    public Color searchColor;
    public Color normalColor;

    bool reverseDiretion;
    float distance;

    Mesh mesh;
    public Material material;
    MeshFilter meshFilter;
    MeshRenderer meshRenderer;
    Vector3[] vertexs;
    int[] triangles;

    Transform target;
    bool isInit;

    public void Init(Transform target, float range, float angle)
    {
        this.target = target;
        meshFilter = transform.GetComponent<MeshFilter>();
        meshRenderer = transform.GetComponent<MeshRenderer>();
        meshRenderer.sharedMaterial = material;
        this.range = range;
        this.angle = angle;
        transform.position = target.position;
        transform.eulerAngles = target.eulerAngles;
        isInit = true;
    }

    public void SetColor(bool isTrue)
    {
        // A true argument selects normalColor; reading material gives this renderer its own
        // material instance.
        Color c = isTrue ? normalColor : searchColor;

        meshRenderer.material.color = c;
    }

    private void Update()
    {
        if (!isInit)
        {
            return;
        }

        transform.position = target.position + Vector3.up * 0.1f;
        transform.eulerAngles = target.eulerAngles;

        range = Mathf.Clamp(range, 0, range);
        // One segment per degree: angle 60 gives 60 segments and 61 vertices, with index 0 as the
        // centre.
        segments = Mathf.RoundToInt(angle);
        vertexs = new Vector3[segments + 1];

        vertexs[0] = transform.InverseTransformPoint(transform.localPosition);

        int index = 1;

        float beginAngle = transform.localEulerAngles.y - angle * 0.5f;
        float endAngle = transform.localEulerAngles.y + angle * 0.5f;

        // With angle 60 and a yaw of 0 the loop runs from -30 to 30, 61 steps; the index guard
        // keeps only the first 60 rim points.
        for (float i = beginAngle; i <= endAngle; ++i)
        {
            Vector3 direction = !reverseDiretion ?
             new Vector3(Mathf.Sin(Mathf.Deg2Rad * i), 0, Mathf.Cos(Mathf.Deg2Rad * i)) :
              new Vector3(Mathf.Cos(Mathf.Deg2Rad * i), 0, Mathf.Sin(Mathf.Deg2Rad * i));
            bool bHited = Physics.Raycast(new Ray(transform.localPosition, direction), out RaycastHit hitInfo, range, LayerMask.GetMask("Wall"));
            // A ray that hits a wall ends the rim point at the hit distance, otherwise at full
            // range.
            distance = bHited ? hitInfo.distance : range;
            Vector3 point = new Vector3(transform.localPosition.x + distance * direction.x / direction.magnitude,
                transform.localPosition.y,
                transform.localPosition.z + distance * direction.z / direction.magnitude);

            point = transform.InverseTransformPoint(point);

            if (index <= segments)
            {
                vertexs[index++] = point;
            }
        }


        triangles = new int[segments * 3];

        int i1 = 0;
        int i2 = 1;

        // Builds fan triangles (0, k, k+1) for k from 1 to segments-1; the last three entries stay
        // 0.
        while (i1 < segments * 3 - 3)
        {

            triangles[i1] = 0;
            triangles[i1 + 1] = i2;
            triangles[i1 + 2] = i2 + 1;

            i1 += 3;
            i2++;
        }

        // One mesh is made per Init and refilled every frame.
        if (mesh == null)
        {
            mesh = new Mesh();
        }

        mesh.vertices = vertexs;
        mesh.triangles = triangles;

        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        meshFilter.sharedMesh = mesh;
        meshRenderer.sortingOrder = 1;
    }

    private void OnDisable()
    {
        meshFilter.sharedMesh = null;
    }

    public void OnDespan()
    {
        isInit = false;
        mesh = null;
        vertexs = null;
        triangles = null;
    }
}
