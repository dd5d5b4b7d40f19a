using System.Collections.Generic;
using BrataRen.Framework.Services.Analytics;
using UnityEngine;

public class GameController : MonoBehaviour {
	public static GameController _instance;

	private IAnalytics analytics;

	/// <summary>
	/// The world stays paused behind the main menu until UIManager.OnPlay sets the time scale back
	/// to 1.
	/// </summary>
	void Awake() {
		_instance = this;
		Time.timeScale = 0;
		analytics = new DebugAnalytics();
	}

	/// <summary>
	/// The run's passes are counted from here.
	/// </summary>
	public void OnGameStart(int gameIndex, bool isNewGame) {
		PlayerPrefs.SetInt("passCount", 0);
		analytics.TrackEvent("game_start", new Dictionary<string, string> {
			{"game_index", gameIndex.ToString()},
			{"new_game", isNewGame.ToString()}
		});
	}

	public void OnGameEnd(int gameIndex, int score, float duration, int passCount, bool ballWasOut) {
		analytics.TrackEvent("game_end", new Dictionary<string, string> {
			{"game_index", gameIndex.ToString()},
			{"score", score.ToString()},
			{"duration", duration.ToString("0.00")},
			{"pass_count", passCount.ToString()},
			{"ball_was_out", ballWasOut.ToString()}
		});
	}
}
