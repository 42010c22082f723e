using UnityEngine;

public class FollowTarget : MonoBehaviour
{
    public void DoFollow(Vector3 target, Rect bounds)
    {
        Camera cam = GetComponent<Camera>();
        float halfWidth = cam.orthographicSize * cam.aspect;
        float x = Mathf.Clamp(target.x, bounds.xMin + halfWidth, bounds.xMax - halfWidth);
        float y = Mathf.Clamp(target.y, bounds.yMin + cam.orthographicSize, bounds.yMax - cam.orthographicSize);
        transform.position = new Vector3(x, y, transform.position.z);
    }
}
