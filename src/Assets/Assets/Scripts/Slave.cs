using UnityEngine;

public class Slave : CharacterCore
{
    public GameObject damageArrow;

    private Vector2? destination;

    void Update()
    {
        if (destination.HasValue)
        {
            WalkTowards(destination.Value);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Destroy(damageArrow);
    }

    public bool InPain()
    {
        return Time.time - lastHurtTime < 1;
    }

    public void WasSelected()
    {
        destination = null;
    }

    public void SetDestination(Vector2 target, bool playerOrder)
    {
        destination = target;
    }
}
