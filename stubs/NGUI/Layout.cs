// Stand-in for the NGUI interface library's layout (UIGrid, UIScrollView, UICenterOnChild): the
// grid lays out its active children in order, the scroll view goes back to where it started, and
// the centring centres the child nearest the centre when it is enabled, and the one CenterOn names.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f, cellHeight = 200f;
    public bool horizontal = true;

    /// <summary>Hidden children are skipped and leave no gap.</summary>
    public void Reposition()
    {
        int index = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = horizontal ? new Vector3(index * cellWidth, 0, 0) : new Vector3(0, -index * cellHeight, 0);
            index++;
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    Vector3 start;

    void Awake() { start = transform.localPosition; }

    public void ResetPosition() { transform.localPosition = start; }
}

public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject { get; private set; }

    void OnEnable()
    {
        Transform nearest = null;
        foreach (Transform child in transform)
            if (nearest == null || (transform.localPosition + child.localPosition).magnitude < (transform.localPosition + nearest.localPosition).magnitude)
                nearest = child;
        if (nearest != null)
            CenterOn(nearest);
    }

    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        transform.localPosition = -target.localPosition;
    }
}
