// Stand-in for Unity's scene manager: scenes built by the host from its build list.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode { Single }

public struct Scene
{
    internal int handle; // build index + 1, so that a default Scene is no scene
    public int buildIndex => handle - 1;
    public string name => handle > 0 ? SceneManager.buildList[handle - 1].name : null;
}

public static class SceneManager
{
    /// <summary>Filled by the host: each scene's name and what makes its objects.</summary>
    public static readonly List<(string name, Action make)> buildList = new();
    static readonly List<int> loaded = new();
    internal static int active = -1;

    public static Scene GetActiveScene() => new() { handle = active + 1 };

    public static void LoadScene(int sceneBuildIndex)
    {
        foreach (var index in loaded.ToArray()) UnloadSceneAsync(index);
        loaded.Add(active = sceneBuildIndex);
        buildList[sceneBuildIndex].make();
    }

    public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(buildList.FindIndex(s => s.name == sceneName));

    public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
    {
        LoadScene(sceneBuildIndex);
        return new AsyncOperation();
    }

    public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
    {
        if (!loaded.Remove(sceneBuildIndex)) return null;
        GameObject.Remove(o => o.root.scene == sceneBuildIndex);
        if (active == sceneBuildIndex) active = loaded.Count > 0 ? loaded[0] : -1;
        return new AsyncOperation();
    }

    public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadSceneAsync(scene.buildIndex);
}
