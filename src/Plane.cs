/*
 * Base for flying vehicles. It builds a straight path of length flyDistance at flyHeight that
 * crosses above a reference point.
 */
using UnityEngine;
using DG.Tweening;

public class Plane : MonoBehaviour
{
    public float flySpeed = 5f;
    public float flyHeight = 10f;
    public float flyDistance = 60f;

    protected Vector3 midPoint;
    protected Vector3 startPoint;
    protected Vector3 endPoint;

    protected void GenerateRandomFlyPath(Vector3 midPointReference)
    {
        // Generate point randomly on Boundary Circle      
        midPoint = new Vector3(midPointReference.x, flyHeight, midPointReference.z);

        float flyRadius = flyDistance / 2f;
        // Start and end lie at opposite ends of a random diameter. With flyDistance 60, flyHeight
        // 10, theta 0 and reference (0, y, 0), start is (30, 10, 0) and end is (-30, 10, 0).
        float theta = Random.Range(0, Mathf.PI * 2);

        startPoint.x = midPoint.x + Mathf.Cos(theta) * flyRadius;
        startPoint.y = flyHeight;
        startPoint.z = midPoint.z + Mathf.Sin(theta) * flyRadius;

        endPoint.x = midPoint.x - Mathf.Cos(theta) * flyRadius;
        endPoint.y = flyHeight;
        endPoint.z = midPoint.z - Mathf.Sin(theta) * flyRadius;
    }
}
