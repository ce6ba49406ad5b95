// Stand-in for the Unity engine: coroutine yields and scene loading (carried out by Engine's frame loop).
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A scene load under way: it switches scenes only once allowSceneActivation is true.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly int handle;

        public string name { get; private set; }
        public int buildIndex { get; private set; }

        internal Scene(string name, int buildIndex, int handle) : this() { this.name = name; this.buildIndex = buildIndex; this.handle = handle; }

        public GameObject[] GetRootGameObjects() { return Engine.RootsOf(handle); }
    }

    /// <summary>Loads complete at the end of the frame; names match ignoring case.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() { return Engine.ActiveScene; }
        public static void LoadScene(string sceneName) { Engine.QueueLoad(sceneName, -1, false); }
        public static void LoadScene(int sceneBuildIndex) { Engine.QueueLoad(null, sceneBuildIndex, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.QueueLoad(sceneName, -1, true); }
    }
}
