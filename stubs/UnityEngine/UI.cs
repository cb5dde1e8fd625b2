// Stand-in for the Unity engine's UI (UnityEngine.UI) and scene manager (UnityEngine.SceneManagement),
// with only the members that are called. Nothing is drawn.

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1f;

        /// <summary>Each image's own, as the scripts set it without making one.</summary>
        public Material material = new Material();

        internal override Component CopyFor(GameObject owner)
        {
            Image copy = (Image)base.CopyFor(owner);
            copy.material = material.Copy();
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>The scene is switched at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.nextScene = sceneName;

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
