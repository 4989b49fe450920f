// Stand-in for the engine's UI, event system and social parts, with the members that the game calls.
using System;

namespace UnityEngine {
    public static class Social {
        /// <summary>
        /// Null until set; Unity supplies a default platform.
        /// </summary>
        public static SocialPlatforms.ISocialPlatform Active;

        public static SocialPlatforms.ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
    }
}

namespace UnityEngine.SocialPlatforms {
    public interface ILocalUser {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text;
    }

    public class Image : Behaviour {
        float fill = 1;
        /// <summary>
        /// Starts as transparent black here; Unity's Image starts white.
        /// </summary>
        public Color color;

        public float fillAmount {
            get => fill;
            set => fill = Math.Clamp(value, 0, 1);
        }
    }
}

// The namespace that ScoreManager names.
namespace UnityEngine.EventSystems {
    public class EventSystem : Behaviour {}
}
