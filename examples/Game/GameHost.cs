using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part and no more: loads the scene "Game", turns typed lines into clicks and pointer
/// moves, runs the engine's frames and tells what the screen shows.
/// </summary>
public static class GameHost {
    private const float FrameTime = 0.02f;
    private const string Usage = "commands: play, home, press, drag DX, release, wait SECONDS, quit";

    public static void Main() {
        Start("game.prefs");
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null && Execute(line)) {
            Console.WriteLine(Screen());
        }
        PlayerPrefs.Save();
    }

    public static void Start(string prefsPath) {
        PlayerPrefs.path = prefsPath;
        Input.buttonHeld = false;
        SceneManager.Register("Game", GameScene.Build);
        SceneManager.LoadScene("Game");
        EngineLoop.Frame(FrameTime);
    }

    /// <summary>
    /// Runs one typed line, then one frame, or the frames of a wait; false on quit.
    /// </summary>
    public static bool Execute(string line) {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float number = 0;
        bool hasNumber = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        int frames = 1;
        switch (words.Length == 1 || hasNumber ? words[0] : "") {
            case "play": Click(UIManager._instance.PlayButton); break;
            case "home": Click(UIManager._instance.HomeButton); break;
            case "press": Input.buttonHeld = true; break;
            case "release": Input.buttonHeld = false; break;
            case "drag" when hasNumber: Input.mousePosition += new Vector3(number, 0, 0); break;
            case "wait" when hasNumber: frames = (int)Math.Round(number / FrameTime); break;
            case "quit": return false;
            default: Console.WriteLine(Usage); frames = 0; break;
        }
        for (int i = 0; i < frames; i++) {
            EngineLoop.Frame(FrameTime);
        }
        return true;
    }

    /// <summary>
    /// The active panel and its labels, with the stamina fill in game.
    /// </summary>
    public static string Screen() {
        UIManager ui = UIManager._instance;
        if (ui.GameOverContainer.activeSelf) {
            return "game over | " + ui.GameOverScoreText.text + " | passes " + ui.GameOverPassText.text;
        }
        if (ui.InGameUIContainer.activeSelf) {
            return "game | " + ui.InGameScoreLabel.text + " | stamina " + Player.currentPlayer.staminaIndicator.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
        }
        return "menu | best " + ui.MainMenuScoreLabel.text;
    }

    private static void Click(Button button) {
        if (button.gameObject.activeInHierarchy) {
            button.onClick.Invoke();
        }
    }
}
