using UnityEngine;
using System.Collections.Generic;

public class CharacterCore : MonoBehaviour
{
    public static TileMap map;
    public static List<CharacterCore> allCharacters = new List<CharacterCore>();

    public float health = 100.0f;
    public float maxHealth = 100.0f;
    public float speed = 3.0f;
    public Rect hitBox = new Rect(-0.5f, -0.5f, 1, 1);

    protected float lastHurtTime = -Mathf.Infinity;

    void Awake()
    {
        allCharacters.Add(this);
    }

    protected virtual void OnDestroy()
    {
        allCharacters.Remove(this);
    }

    public static Color ColorForHealth(float fraction)
    {
        return new Color(1 - fraction, fraction, 0);
    }

    public static Rect RectToWorldSpace(Transform t, Rect rect)
    {
        return new Rect(t.position.x + rect.x, t.position.y + rect.y, rect.width, rect.height);
    }

    // never onto a blocking tile: where the straight step is blocked, slides along x or y alone
    protected void WalkTowards(Vector3 target)
    {
        Vector3 way = target - transform.position;
        float reach = speed * Time.deltaTime;
        foreach (Vector3 move in new Vector3[] { way, new Vector3(way.x, 0), new Vector3(0, way.y) })
        {
            Vector3 next = transform.position + (move.magnitude > reach ? move.normalized * reach : move);
            if (map.IsOpen(new Vector2(next.x, 100 - next.y)))
            {
                transform.position = next;
                return;
            }
        }
    }

    protected void HurtTouching(string tag, float damage)
    {
        Rect mine = RectToWorldSpace(transform, hitBox);
        for (int i = allCharacters.Count - 1; i >= 0; i--)
        {
            CharacterCore other = allCharacters[i];
            if (other.gameObject.tag == tag && mine.Overlaps(RectToWorldSpace(other.transform, other.hitBox)))
            {
                other.Hurt(damage);
            }
        }
    }

    public void Hurt(float damage)
    {
        health -= damage;
        lastHurtTime = Time.time;
        if (health <= 0)
        {
            Destroy(gameObject);
        }
    }
}
