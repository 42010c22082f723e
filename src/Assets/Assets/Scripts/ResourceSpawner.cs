using UnityEngine;

// One of the level's resource spawners, placed by CameraControl.NewLevel
public class ResourceSpawner : MonoBehaviour
{
}
