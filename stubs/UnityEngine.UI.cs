// Stand-in for Unity's UI, events, scene loading and social-platform types (UnityEngine.UI,
// UnityEngine.Events, UnityEngine.SceneManagement, UnityEngine.SocialPlatforms): only what this
// project calls. Nothing is drawn; the host reads the labels.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public delegate void UnityAction();
}

namespace UnityEngine.UI {
    public class Image : Component {
        public float fillAmount = 1;
    }

    public class Text : Component {
        public string text = "";
    }

    public class Button : Component {
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent {
            private UnityAction listeners;

            public void AddListener(UnityAction call) => listeners += call;

            public void Invoke() => listeners?.Invoke();
        }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        /// <summary>For the host: the code that builds a scene, as a scene file would hold it.</summary>
        public static void Register(string sceneName, Action build) => builders[sceneName] = build;

        /// <summary>Destroys every object and builds the named scene.</summary>
        public static void LoadScene(string sceneName) => EngineLoop.Load(builders[sceneName]);
    }
}

namespace UnityEngine.SocialPlatforms {
    public interface IAchievement {
    }

    public interface IAchievementDescription {
    }
}
