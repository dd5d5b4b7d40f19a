using System;
using BrataRen.Framework.Services;
using UnityEngine;

namespace BrataRen.Framework.Services.HiScore {
    
    /// <summary>
    /// Used to expose the high score feature/service through the framework
    /// </summary>
    public interface IHighScore: IProvider {
        
        /// <summary>
        /// Scores are longs, matching IGameService.PostScore, so no narrowing is needed between
        /// them.
        /// </summary>
        void NewScore(long score);

        long GetHighScore();

        void AddListener(Action<long> listener);

        void RemoveListener(Action<long> listener);
    }
}
