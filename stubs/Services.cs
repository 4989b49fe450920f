// Stand-ins for Firebase Analytics (each event is printed, as the service would receive it) and for
// the Play Games sign-in and leaderboard service (one local player who signs in at once; the boards
// are kept in memory).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace Firebase.Analytics {
    public static class FirebaseAnalytics {
        public static void LogEvent(string name, string parameterName, long parameterValue) => Console.WriteLine($"Analytics: {name} {parameterName}={parameterValue}");
    }
}

namespace GooglePlayGames.BasicApi {
    public class PlayGamesClientConfiguration {
        public class Builder {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames {
    public class PlayGamesPlatform : ISocialPlatform {
        static PlayGamesPlatform instance;
        Dictionary<string, long> best = new Dictionary<string, long>();

        public ILocalUser localUser { get; } = new LocalUser();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate() => (PlayGamesPlatform)(Social.Active = instance);

        public void ReportScore(long score, string board, Action<bool> callback) {
            best[board] = Math.Max(score, best.GetValueOrDefault(board));
            Console.WriteLine($"Leaderboard {board}: {score} reported");
            // Answers true at once, while the real service reports over the network, calls back
            // later and can fail.
            callback(true);
        }

        public void ShowLeaderboardUI(string board) => Console.WriteLine($"Leaderboard {board}: best {best.GetValueOrDefault(board)}");

        class LocalUser : ILocalUser {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback) {
                authenticated = true;
                Console.WriteLine("Play Games: signed in");
                callback(true);
            }
        }
    }
}
