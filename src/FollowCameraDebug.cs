/*
 * Each frame sets this object's x to the camera's x plus the start-time world x of the screen's
 * bottom-left corner, minus 4.
 */
using UnityEngine;

public class FollowCameraDebug : MonoBehaviour
{
    private Vector3 downPoint;
    private float xOffset;

    void Start() {
        downPoint = Camera.main.ScreenToWorldPoint(Vector3.zero);
        xOffset = -downPoint.x;
    }

    void Update() {
        Vector3 pos = transform.position;
        pos.x = Camera.main.transform.position.x - xOffset - 4;
        transform.position = pos;
    }
}
