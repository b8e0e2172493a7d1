// Stand-in for the NGUI interface library's layout (UIGrid, UIScrollView, UICenterOnChild): the
// grid lays out its active children in order, the scroll view goes back to where it started, and
// CenterOn moves the content so that the child is at the centre.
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
    public GameObject centeredObject;

    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        transform.localPosition = -target.localPosition;
    }
}
