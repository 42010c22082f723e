using UnityEngine;

// The level's resource converter, placed by CameraControl.NewLevel
public class ResourceConverter : MonoBehaviour
{
}
