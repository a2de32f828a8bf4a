// Stand-in for Unity's UI, event system and scene manager: the members the game's scripts call.
using System;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Color color;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    /// <summary>Runs the handlers that the scene gave it.</summary>
    public class EventTrigger : MonoBehaviour
    {
        public Action<PointerEventData> pointerDown, pointerUp;
        public virtual void OnPointerDown(PointerEventData eventData) => pointerDown?.Invoke(eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => pointerUp?.Invoke(eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Set by the host: builds the scene of a build index.</summary>
        public static Action<int> sceneBuilder;

        /// <summary>The live scene ends and the host builds the scene again.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.Unload();
            Application.loadedLevel = sceneBuildIndex;
            sceneBuilder(sceneBuildIndex);
        }
    }
}
