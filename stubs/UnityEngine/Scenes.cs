// Stand-in for Unity's scene manager (UnityEngine.SceneManagement): a scene is whatever the host's
// builder for that name makes.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }

        internal Scene(string name) => this.name = name;

        public GameObject[] GetRootGameObjects() => new List<GameObject>(Engine.Roots()).ToArray();
    }

    public static class SceneManager
    {
        internal static Scene active;

        /// <summary>Builds the named scene's objects; the host sets it.</summary>
        public static Action<string> builder;

        public static Scene GetActiveScene() => active;

        /// <summary>Asked for during a frame, the load happens at its end.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
