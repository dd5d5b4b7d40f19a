using System;

using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace BrataRen.Framework.Services.GameService {
    /// <summary>
    /// Used to expose 'authentication and social gaming' feature/service through the framework
    /// Leader boards, achievements could be possible
    /// </summary>
    public interface IGameService: IProvider {

        /// <summary>
        /// Providers raise this as a standard EventHandler event, and isAuthenticated reports the
        /// current status.
        /// </summary>
        event EventHandler OnAuthenticate;

        /// <summary>
        /// gets authentication status of user
        /// </summary>
        bool isAuthenticated { get; }

        event EventHandler<RankContainer> OnRankAcquired;

        int PlayerRank { get; }

        int TotalRanks { get; }

        void Authenticate();

        void SignOut();

        void ShowAchievements();

        void ShowLeaderboard();

        /// <summary>
        /// The score is a long, so values beyond int range can be posted.
        /// </summary>
        void PostScore(long score);

        void SyncPlayerData();

        /// <summary>
        /// Both achievement loads return results through callbacks using
        /// UnityEngine.SocialPlatforms types.
        /// </summary>
        void LoadReportedAchievements(Action<IAchievement[]> callback);

        void LoadAllAchievements(Action<IAchievementDescription[]> callback);
    }
}
