// Stand-in for Unity's UnityEngine.SceneManagement (no scene files here): scenes are build functions that the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(int buildIndex, string name) { this.buildIndex = buildIndex; this.name = name; }
        public int buildIndex { get; }
        public string name { get; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<int, (string name, Action build)> scenes = new();
        internal static Scene active;

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);
        public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex);

        // At the end of the current frame, or at once outside a frame.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (!scenes.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError($"Scene with build index {sceneBuildIndex} couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            if (Engine.inFrame) Engine.loads.Add((sceneBuildIndex, op)); else Engine.Load(sceneBuildIndex, op);
            return op;
        }
    }
}
