// Stand-in for the Unity engine's UI (UnityEngine.UI) and scene manager
// (UnityEngine.SceneManagement), which can't be had here: texts and images keep their state and
// draw nothing; scenes are the host's builders.
namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] private float fill = 1f;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// The load happens at the end of the frame; a scene the host has not added is not in the
    /// build.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.LoadScene(sceneBuildIndex, null);
        }

        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(-1, sceneName);
        }
    }
}
