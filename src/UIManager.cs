/*
 * Switches between the main menu, in-game and game-over panels, and keeps the run's score,
 * duration and game index. OnPlay resets the score, increments gameIndex, unfreezes time, enables
 * input and tells GameController the game started; Update then accumulates gameDuration.
 * OnGameOver runs once, optionally in slow motion, and then delayedGameOver stores a new high
 * score in PlayerPrefs, animates the panel and reports the result to GameController. The home
 * button reloads the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour {
    public static UIManager _instance;

    public GameObject MainMenuContainer;
    public GameObject InGameUIContainer;
    public GameObject GameOverContainer;
    public Button PlayButton;
    public Text MainMenuScoreLabel;
    public Text InGameScoreLabel;

    public Text GameOverScoreText;
    public Text GameOverPassText;
    public Button HomeButton;

    public bool didGameEnd { get; private set; }
    public bool didGameStart { get; private set; }

    private int _inGameScore = 0;
    private int gameIndex;
    private float gameDuration; 
    private bool ballWasOut;
    private bool gameOverCalled;

    void Awake () {
        UIManager._instance = this; 
        // InputController stays disabled while the main menu shows; OnPlay enables it.
        FindObjectOfType<InputController>().enabled = false;
    }

    void Start () {
        _inGameScore = 0;
        // gameIndex counts games across sessions: it is read here, incremented in OnPlay and saved
        // in delayedGameOver.
        gameIndex = PlayerPrefs.GetInt("game_index", 0);

        MainMenuScoreLabel.text = PlayerPrefs.GetInt ("player_highscore", 0).ToString () + "m";
        MainMenuContainer.SetActive(true);
        InGameUIContainer.SetActive(false);
        GameOverContainer.SetActive(false);

        PlayButton.onClick.AddListener(OnPlay);
        HomeButton.onClick.AddListener(ShowMainMenu);
    }


	public void OnPlay(){
        // reset values
        InGameScoreLabel.text = "0m";
        _inGameScore = 0;
        gameIndex ++;
        didGameStart = true;
		MainMenuContainer.SetActive (false);
		InGameUIContainer.SetActive (true);
		// set timescale 1
		Time.timeScale = 1;
        // start movement
        FindObjectOfType<InputController>().enabled = true;

        GameController._instance.OnGameStart(gameIndex, true);
	}

    public void Update () {
        if (didGameStart) {
            this.gameDuration += Time.deltaTime;
        } 
    }

    void delayedGameOver () {
        // Restores normal speed after the 0.4 slow motion that OnGameOver sets when the ball did
        // not go out.
        Time.timeScale = 1;
        FindObjectOfType<Follower> ().enabled = false;
        // show gameover pannel
        GameOverContainer.transform.localPosition = new Vector3(0, -1000, 0);


        // Example: with a stored high score of 120, a run of 150 stores 150, while a run of 90
        // keeps 120. The label set here omits the "m" suffix that Start adds.
        if (_inGameScore > PlayerPrefs.GetInt ("player_highscore", 0)) {
            PlayerPrefs.SetInt ("player_highscore", _inGameScore);
            MainMenuScoreLabel.text = _inGameScore.ToString ();
        } else {
            MainMenuScoreLabel.text = PlayerPrefs.GetInt ("player_highscore", 0).ToString ();
        }

        GameOverScoreText.text = "0m";
        GameOverPassText.text = "0";

        GameOverContainer.SetActive(true);
        MainMenuContainer.SetActive(false);
        InGameUIContainer.SetActive(false);
        // This is the running total that Player.TakeBall increments in PlayerPrefs; nothing in
        // this class resets it.
        int passCount = PlayerPrefs.GetInt("passCount", 0);
        AnimateGameOverPanel (_inGameScore, passCount);

        PlayerPrefs.SetInt("game_index", gameIndex);
        // didGameEnd ensures the GameController report is sent at most once for this instance.
        if (!didGameEnd) {
            GameController._instance.OnGameEnd(gameIndex, _inGameScore, gameDuration, passCount, this.ballWasOut);
            didGameEnd = true;
        }           
    }

	/// <summary>
	/// Ignored after the first call, so a second one during the slow motion is dropped. When the
	/// ball did not go out, time slows to 0.4 and the panel follows after a one-unit LeanTween
	/// delay. When it did go out, the panel appears immediately.
	/// </summary>
	public void OnGameOver (bool ballWasOut){
        if (gameOverCalled) {
            return;
        }
        gameOverCalled = true;

        this.ballWasOut = ballWasOut;
        if (!ballWasOut) {
            // slow time
            Time.timeScale = 0.4f;
            LeanTween.delayedCall(1, delayedGameOver);
        } else {
            this.delayedGameOver ();
        }
	}

    private void AnimateGameOverPanel(float score, float pass) {
        // The tweens are chained: the panel slides from -1000 to 0 over 1 second, then the score
        // counts up from 0 over 0.4 seconds, then the pass count over 0.2 seconds.
        LeanTween.moveLocalY(GameOverContainer, 0, 1).setEase(LeanTweenType.easeOutBack).setOnComplete(()=> {
            LeanTween.value(GameOverScoreText.gameObject, updateScoreValueCallback, 0, score, 0.4f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(()=> {
                LeanTween.value(GameOverPassText.gameObject, updatePassValueCallback, 0, pass, 0.2f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(()=> {
                    
                });
            });
        });
    }

    private void updateScoreValueCallback(float val) {
        // The cast truncates the tweened float, so 149.7 shows as 149m.
        GameOverScoreText.text = (int) val + "m";
    }
    
    private void updatePassValueCallback(float val) {
        GameOverPassText.text = "" + (int) val;
    }

	/// <summary>
	/// gameOverCalled and didGameEnd are not cleared anywhere in this class, so game-over handling
	/// runs only once per instance.
	/// </summary>
	public void ShowMainMenu(){
        GameOverContainer.SetActive(false);
        MainMenuContainer.SetActive(true);
        InGameUIContainer.SetActive(false);
        SceneManager.LoadScene("Game");
	}

	public void AddScore (int _value){
		_inGameScore += _value;
		InGameScoreLabel.text = _inGameScore + "m";
	}
    
    public int GetScore() {
        return _inGameScore;
    }

    public int GetGameIndex() {
        return this.gameIndex;
    }
}
