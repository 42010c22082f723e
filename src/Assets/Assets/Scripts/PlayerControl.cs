using UnityEngine;

public class PlayerControl : CharacterCore
{
    public static int score = 0;
    public static bool paused = false;

    public float damage = 1000.0f; // per second

    public static void IncreaseScore(int amount)
    {
        score += amount;
    }

    void Start()
    {
        score = 0;
    }

    void Update()
    {
        if (paused ? Input.anyKeyDown : Input.GetKeyDown(KeyCode.Escape))
        {
            paused = !paused;
            Time.timeScale = paused ? 0 : 1;
        }
        if (paused)
        {
            return;
        }

        WalkTowards(transform.position + new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")));
        HurtTouching("Enemy", damage * Time.deltaTime);

        if (!CameraControl.showScores && GameObject.FindGameObjectsWithTag("Slave").Length == 0)
        {
            GameOver();
        }
    }

    // the score goes into the ten high scores, the lower ones move down
    void GameOver()
    {
        int carried = score;
        for (int i = 0; i < 10; i++)
        {
            int stored = PlayerPrefs.GetInt("score " + i, -1);
            if (carried > stored)
            {
                PlayerPrefs.SetInt("score " + i, carried);
                carried = stored;
            }
        }
        CameraControl.showScores = true;
    }
}
