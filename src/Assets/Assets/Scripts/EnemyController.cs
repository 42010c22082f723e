using UnityEngine;

public class EnemyController : CharacterCore
{
    public static int killCounter = 0;

    public float damage = 20.0f; // per second

    void Update()
    {
        if (CameraControl.FindNearest("Slave", transform.position, out Vector2 target) != null)
        {
            WalkTowards(target);
        }
        HurtTouching("Slave", damage * Time.deltaTime);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        killCounter++;
    }
}
