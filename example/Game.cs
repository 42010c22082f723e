// Unity's part: the scene as the editor would make it (blank art), and its frames, one a line of standard input
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Game
{
    static CameraControl control;
    static HashSet<GameObject> started = new();

    // anew: what an earlier Build made is gone
    public static CameraControl Build()
    {
        foreach (GameObject old in Object.FindObjectsOfType<GameObject>()) Object.Destroy(old);
        control = new GameObject("Camera", typeof(Camera), typeof(FollowTarget), typeof(CameraControl)).GetComponent<CameraControl>();
        control.transform.position = new Vector3(50, 50, -10);
        control.backgroundRenderer = new GameObject("Background", typeof(SpriteRenderer));
        control.pointerPrefab = new GameObject("Pointer", typeof(SpriteRenderer)).transform;
        control.playerPrefab = Prefab("Player", typeof(PlayerControl)).transform;
        control.enemyPrefab = Prefab("Enemy", typeof(EnemyController)).transform;
        control.slavePrefab = Prefab("Slave", typeof(Slave)).transform;
        control.arrowPrefab = Prefab("Arrow").transform;
        control.resourceSpawnerPrefab = Prefab("ResourceSpawner", typeof(ResourceSpawner));
        control.resourceConverterPrefab = Prefab("ResourceConverter", typeof(ResourceConverter));
        control.tileSheet = new Texture2D(32, 8);
        return control;
    }

    static GameObject Prefab(string name, params Type[] scripts)
    {
        var prefab = new GameObject(name, scripts.Prepend(typeof(SpriteRenderer)).ToArray()) { tag = name };
        prefab.SetActive(false);
        return prefab;
    }

    public static void Frame()
    {
        Time.deltaTime = 0.02f * Time.timeScale;
        Time.time += Time.deltaTime;
        GameObject[] scene = Object.FindObjectsOfType<GameObject>();
        foreach (GameObject go in scene.Where(started.Add)) go.SendMessage("Start");
        foreach (string step in new[] { "Update", "FixedUpdate", "LateUpdate" })
            foreach (GameObject go in scene.Where(g => g && (step != "FixedUpdate" || Time.timeScale > 0))) go.SendMessage(step);
        Input.keyDown = KeyCode.None;
        Input.mouseButtonDown = -1;
    }

    public static void Main(string[] args)
    {
        Build();
        if (args.Contains("overview")) control.mode = CameraControl.CameraMode.OverviewMode;
        for (string line; (line = Console.ReadLine()) != null;)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int frames = 1, i = 0;
            Func<float> number = () => float.Parse(words[++i]);
            for (; i < words.Length; i++)
            {
                if (words[i] == "key") Input.keyDown = Enum.Parse<KeyCode>(words[++i], true);
                else if (words[i] == "wait") frames = (int)number();
                else if (words[i] == "axis") (Input.horizontal, Input.vertical) = (number(), number());
                else if (words[i].EndsWith("click")) (Input.mouseButtonDown, Input.mousePosition) = (words[i] == "click" ? 0 : 1, new Vector3(number(), number()));
            }
            for (int f = 0; f < frames; f++) Frame();
            if (!words.Contains("show")) continue;
            control.OnGUI();
            Console.WriteLine("Camera " + control.transform.position);
            foreach (SpriteRenderer r in Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.enabled).OrderBy(r => r.sortingOrder))
                Console.WriteLine(r.gameObject.name + " " + r.transform.position + " " + r.color);
        }
    }
}
