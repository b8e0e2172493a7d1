/*
 * Each physics step, it casts a ray along the start point's right axis, moves the end marker to
 * the hit point or, with no hit, to local position (maxLaserDistance, 0, 0), and then draws the
 * line renderer between the two points.
 */
using UnityEngine;

public class Laser : MonoBehaviour
{

    public LineRenderer laserbeam;
    public Transform startRaycastPoint;
    public Transform endLaser;
    private RaycastHit hit;

    public float maxLaserDistance;

    Ray ray;
    private void FixedUpdate()
    {
        ray = new Ray(startRaycastPoint.position, startRaycastPoint.right);

        if (Physics.Raycast(ray, out hit, maxLaserDistance))
        {
            endLaser.transform.position = hit.point;
        }
        else
        {
            endLaser.transform.localPosition = new Vector3(maxLaserDistance, 0, 0);
        }

        laserbeam.SetPosition(0, startRaycastPoint.position);
        laserbeam.SetPosition(1, endLaser.position);
    }
}
