using System;

namespace BrataRen.Framework.Services.GameService {
    /// <summary>
    /// Carries an acquired rank to IGameService.OnRankAcquired listeners.
    /// </summary>
    public class RankContainer : EventArgs {
    }
}
