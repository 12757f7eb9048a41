// Part of the Unity engine stand-in: loading scenes and running frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    // Set by the host, which builds the named scene's objects.
    public static Action<string> buildScene;
    internal static List<GameObject> objects = new();
    internal static List<(float due, int frame, Action run)> pending = new();
    internal static int frameCount;

    public static void LoadScene(string sceneName)
    {
        foreach (GameObject old in objects)
        {
            old.destroyed = true;
            old.components.ForEach(c => c.destroyed = true);
        }
        objects.Clear();
        pending.Clear();
        buildScene(sceneName);
        List<GameObject> loaded = objects.ToList();
        loaded.ForEach(o => o.SendMessage("Awake"));
        loaded.ForEach(o => o.SendMessage("Start"));
    }

    // Stand-in only: one frame. Update runs, scaled time advances, then what is due runs.
    public static void RunFrame(float seconds)
    {
        frameCount++;
        objects.Where(o => o.activeSelf).ToList().ForEach(o => o.SendMessage("Update"));
        Time.now += seconds * Time.timeScale;
        foreach (var due in pending.Where(p => p.due <= Time.now && p.frame < frameCount).ToList())
        {
            pending.Remove(due);
            due.run();
        }
    }
}
