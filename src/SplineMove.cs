/*
 * Builds a quadratic Bezier arc from a start point to a target. When displayPreview is on, it lays
 * SpheresCount copies of spherePrefab along the arc as a preview. Start resolves both points from
 * the optional transforms, builds the curve and creates the spheres parked at -9999 on each axis.
 * Update follows the transforms and rebuilds the curve, and the sphere positions, when the target
 * moves. ShowPreview and HidePreview place the spheres on the curve or park them again.
 */
using UnityEngine;

public class SplineMove : MonoBehaviour
{
    public Transform start;
    public Vector3 startPos;

    public Transform target;
    public Vector3 targetPos;
    public int SpheresCount;

    private Vector3 targetLastPosition;
    private Vector3 center;

    public Bezier3 curve;
    private float timer = 0;

    private bool isPreviewEnabled;
    public GameObject spherePrefab;
    private GameObject[] spheres;
    public bool displayPreview;

    void Start()
    {
        // Scenes with build index 5 or higher use 40 spheres, overriding the inspector value.
        if (Application.loadedLevel >= 5)
        {
            SpheresCount = 40;
        }

        if (start != null)
        {
            startPos = start.position;
        }
        else if (startPos == Vector3.zero)
        {
            startPos = transform.position;
        }

        if (target != null)
        {
            targetPos = target.position;
        }

        changeBezier();

        if (displayPreview == false)
        {
            isPreviewEnabled = false;
        }
        else
        {
            spheres = new GameObject[SpheresCount];
            for (int i = 0; i < SpheresCount; i++)
                spheres[i] = Instantiate(spherePrefab, new Vector3(-9999f, -9999f, -9999f), Quaternion.identity);
            ShowPreview();
        }

        // Stored so Update can detect when the target moves.
        if (target != null)
        {
            targetLastPosition = target.position;
        }
        else
        {
            targetLastPosition = targetPos;
        }
    }

    void Update()
    {
        if (target != null)
        {
            targetPos = target.position;
        }

        // Moving only the start updates startPos without rebuilding the curve. Only a target
        // change calls changeBezier.
        if (start != null && start.position != startPos)
        {
            startPos = start.position;
        }

        if (targetPos != targetLastPosition)
        {
            changeBezier();
        }

        // targetLastPosition is refreshed only while the preview is on. With the preview off,
        // changeBezier runs every frame once the target has left its stored position.
        if (isPreviewEnabled == true)
        {
            if (targetPos != targetLastPosition)
            {
                // t = i * 0.1 / (n / 10) = i / n. With 40 spheres, t runs 0, 0.025, ... 0.975, so
                // the last sphere stops just short of the target.
                for (int i = 0; i < spheres.Length; i++)
                    spheres[i].transform.position = curve.GetPoint(i * 0.1f / (spheres.Length / 10f));
            }
            if (target != null)
            {
                targetLastPosition = target.position;
            }
            else
            {
                targetLastPosition = targetPos;
            }
        }
    }

    void changeBezier()
    {
        // The control point sits above the midpoint between this object (not startPos) and the
        // target, raised by half their distance. For example, from (0,0,0) to (10,0,0) the
        // midpoint is (5,0,0) and center is (5,5,0).
        Vector3 direction = targetPos - transform.position;
        Vector3 midpoint = Vector3.MoveTowards(transform.position, targetPos, direction.magnitude / 2);
        center = midpoint + Vector3.up * direction.magnitude / 2;

        // The curve passes through startPos and targetPos and is only pulled toward center. In the
        // example above, t = 0.5 gives (5,2.5,0).
        curve = new Bezier3(startPos, center, targetPos);
    }

    public void ShowPreview()
    {
        // Creates the spheres on first use when Start did not, for example when displayPreview was
        // off.
        if (spheres == null)
        {
            spheres = new GameObject[SpheresCount];
            for (int i = 0; i < SpheresCount; i++)
                spheres[i] = Instantiate(spherePrefab, new Vector3(-9999f, -9999f, -9999f), Quaternion.identity);
        }
        isPreviewEnabled = true;
        for (int i = 0; i < spheres.Length; i++)
            spheres[i].transform.position = curve.GetPoint(i * 0.1f / (spheres.Length / 10f));
    }

    public void HidePreview()
    {
        // Needs spheres to exist, which holds after Start with displayPreview on or after any
        // ShowPreview call.
        isPreviewEnabled = false;
        for (int i = 0; i < spheres.Length; i++)
            spheres[i].transform.position = new Vector3(-9999f, -9999f, -9999f);
    }
}

/// <summary>
/// Quadratic Bezier curve with endpoints a and c and control point b. The fields are public and can
/// change after construction.
/// </summary>
public class Bezier3
{
    public Vector3 a, b, c;

    public Bezier3(Vector3 a, Vector3 b, Vector3 c)
    {
        this.a = a;
        this.b = b;
        this.c = c;
    }

    /// <summary>
    /// Evaluates (1-t)^2 a + 2t(1-t) b + t^2 c per axis. t = 0 gives a, t = 1 gives c, and t
    /// outside 0 to 1 extrapolates along the parabola.
    /// </summary>
    public virtual Vector3 GetPoint(float t)
    {
        float oneMinusT = 1 - t;
        float oneMinusTSquared = oneMinusT * oneMinusT;
        float twoTOneMinusT = 2 * t * oneMinusT;
        float tSquared = t * t;

        return new Vector3(
            a.x * oneMinusTSquared + b.x * twoTOneMinusT + c.x * tSquared,
            a.y * oneMinusTSquared + b.y * twoTOneMinusT + c.y * tSquared,
            a.z * oneMinusTSquared + b.z * twoTOneMinusT + c.z * tSquared);
    }
}
