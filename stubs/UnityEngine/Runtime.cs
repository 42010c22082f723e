// Stand-in for Unity's services (Unity is not on these machines): the example sets input and time
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine;

public enum KeyCode { None, Escape, Space }

public static class Input
{
    public static KeyCode keyDown;
    public static int mouseButtonDown = -1;
    public static Vector3 mousePosition;
    public static float horizontal, vertical;
    public static bool anyKeyDown => keyDown != KeyCode.None || mouseButtonDown >= 0;
    public static bool GetKeyDown(KeyCode key) => key == keyDown;
    public static bool GetMouseButtonDown(int button) => button == mouseButtonDown;
    public static float GetAxis(string axisName) => axisName == "Horizontal" ? horizontal : vertical;
}

public static class Time { public static float time, deltaTime, timeScale = 1; }

public static class Screen { public const int width = 800, height = 600; }

public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

public static class Resources
{
    // no art is loaded: a texture named after the path stands for the image in the output
    public static Object Load(string path) =>
        File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")) ? new Texture2D(1, 1) { name = path } : null;
    public static void UnloadUnusedAssets() { }
}

public static class PlayerPrefs
{
    static Dictionary<string, int> ints = new();
    public static int GetInt(string key, int defaultValue) => ints.GetValueOrDefault(key, defaultValue);
    public static void SetInt(string key, int value) => ints[key] = value;
}

public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleCenter }

public class GUIStyle
{
    public int fontSize;
    public TextAnchor alignment;
    public GUIStyle(GUIStyle other = null) { } // the text is printed, not styled
}

public class GUISkin { public GUIStyle box = new(), label = new(); }

public static class GUI
{
    public static GUISkin skin = new();
    public static void Box(Rect position, string text, GUIStyle style = null) => Print(text);
    public static void Label(Rect position, string text, GUIStyle style = null) => Print(text);
    public static void DrawTexture(Rect position, Texture2D image) => Print(image?.name);
    static void Print(string text) { if (!string.IsNullOrWhiteSpace(text)) Console.WriteLine(text); }
}
