// Stand-in for Unity's engine (UnityEngine core module): scene loading. Not Unity; see README.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>A load climbs to 0.9 over frames and activates once allowed: then the host's builder for that scene runs.</summary>
    public static class SceneManager
    {
        static readonly List<(AsyncOperation operation, string scene)> loads = new List<(AsyncOperation, string)>();

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            loads.Add((operation, sceneName));
            return operation;
        }

        internal static void Tick()
        {
            foreach (var (operation, scene) in loads.ToArray())
            {
                if (operation.progress < 0.9f)
                {
                    operation.progress = System.Math.Min(0.9f, operation.progress + 0.3f);
                    continue;
                }
                if (!operation.allowSceneActivation) continue;
                loads.Remove((operation, scene));
                operation.progress = 1f;
                if (Player.Scenes.TryGetValue(scene, out var build)) build();
                else Debug.LogError($"Scene '{scene}' couldn't be loaded because it has not been added to the build settings");
            }
        }

        internal static void Reset() => loads.Clear();
    }
}
