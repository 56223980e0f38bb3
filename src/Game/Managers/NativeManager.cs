/*
 * Connects the game to platform game services through the Bridge. It covers sign-in, showing the
 * leaderboard, reporting scores, unlocking achievements and a quit prompt on the Escape key. The
 * signed-in flag and the count of sign-in attempts persist in PlayerPrefs. Once a player who has
 * never signed in has used up three attempts, InitGameCenter stops calling the native sign-in and
 * just runs its callback. onGameCenterAuth is the shared end point for sign-ins from
 * InitGameCenter and from the leaderboard prompt. After a success it loads the stored score, which
 * onScoreLoaded reconciles with the local high score and the achievement thresholds.
 */
using UnityEngine;
using Game.Managers;
using LabCave;
using Game.Utils;


namespace Game.Managers
{
  public class NativeManager : Singleton<NativeManager>
  {
    /// <summary>
    /// The attempt limit applies only while the player has never signed in; a player marked as
    /// signed in is always retried.
    /// </summary>
    int _maxConnectionAttemps = 3;
    /// <summary>
    /// Callback passed to InitGameCenter. onGameCenterAuth runs it at most once and then clears it.
    /// </summary>
    System.Action _initGameCenterResultAction;

    /// <summary>
    /// True from the moment the leaderboard login prompt opens until that login ends or is
    /// declined. While set, it stops onGameCenterAuth from running the InitGameCenter callback.
    /// </summary>
    bool _initializingLeaderboard;
    int _connectionAttemps;
    bool _isAutenticated;
    public bool IsAutenticated{get{return _isAutenticated;}}
    /// <summary>
    /// Set when the user accepts the leaderboard login prompt, so the next successful auth opens
    /// the leaderboard.
    /// </summary>
    bool _showingLeaderBoard;

    void Awake()
    {
      base.Awake();
      // Restores the saved signed-in flag and the attempt count, so the attempt limit spans app
      // launches.
      _isAutenticated = PlayerPrefs.GetInt(GlobalConstants.Persistence.Connected, 0) == 1;
      _connectionAttemps = PlayerPrefs.GetInt(GlobalConstants.Persistence.ConnectionAttemps, 0);

      Bridge.addEventListener(GameServicesManager.GAME_CENTER_PLAYER_AUTHENTICATED);
      Bridge.addEventListener("GAME_CENTER_LEADERBOARD_SCORE_LOADED");

      Bridge.OnGameCenterAuth += onGameCenterAuth;
      Bridge.OnScoreLoaded += onScoreLoaded;
    }

    void Update()
    {
      if(Input.GetKeyUp(KeyCode.Escape))
      {
        Dialog dialog = Dialog.Create("Quit", "Are you sure you want to quit app?", "Yes", "No");
        dialog.OnComplete += OnQuitDialogComplete;
      }
    }

    /// <summary>
    /// If the Bridge already reports the player as connected, onGameCenterAuth runs at once and
    /// invokes and clears the callback; the native sign-in below then still runs because
    /// _isAutenticated is now true. Example: with no saved sign-in and an attempt count of 3, the
    /// check 3 &lt; 3 fails, so the native call is skipped and successAction runs directly.
    /// </summary>
    public void InitGameCenter(System.Action successAction = null)
    {
      Debug.Log("InitGameCenter");
      _initGameCenterResultAction = successAction;

      if(Bridge.IsPlayerConnected)
      {
        Debug.Log("InitGameCenter - PlayerIsConnected");

        onGameCenterAuth(true);
      }

      Debug.Log("InitGameCenter - IsAutenticated - " + _isAutenticated);
      if(_isAutenticated || (_connectionAttemps < _maxConnectionAttemps))
      {
        // Counted for signed-in players as well, but the count limits only players who have never
        // signed in.
        _connectionAttemps++;
        PlayerPrefs.SetInt(GlobalConstants.Persistence.ConnectionAttemps, _connectionAttemps);
        PlayerPrefs.Save();

        Debug.Log("InitGameCenter - Bridge.initGameCenterManager");
        Bridge.initGameCenterManager();
      }
      else
      {
        if(successAction != null)
        {
          successAction();
          successAction = null;
        }
      }

      Debug.Log("InitGameCenter - ConnectionAttemp - " + _connectionAttemps);
    }

    /// <summary>
    /// A signed-in player sees the leaderboard at once. Otherwise a login prompt opens, and
    /// answering Yes leads through onDialogComplete and onGameCenterAuth to the leaderboard.
    /// </summary>
    public void ShowLeaderboard()
    {
      Debug.Log("ShowLeaderboard - " + _isAutenticated);
      if(_isAutenticated)
      {
        Bridge.showLeaderboard(StoreService.AndroidIDs[StoreService.Elements.leaderboard_score]);
      }
      else
      {
        _initializingLeaderboard = true;

        Dialog dialog = Dialog.Create("Leaderboard", "You are not logged in Google Play to see the leaderboard. Do you want to login now?", "Yes", "No");
        dialog.OnComplete += onDialogComplete;
      }
    }

    /// <summary>
    /// Ignored when not signed in. After a later sign-in, onScoreLoaded reports the local high
    /// score if it beats the stored one.
    /// </summary>
    public void ReportScore(int score)
    {
      Debug.Log("ReportScore - " + _isAutenticated + " - " + score);
      if(_isAutenticated)
      {
        Bridge.reportScore(score,  StoreService.AndroidIDs[StoreService.Elements.leaderboard_score]);
      }
    }

    public void UnlockAchievements(string id)
    {
      Bridge.UnlockAchievement(id);
    }

    void OnQuitDialogComplete(bool result)
    {
      if(result)
      {
        Application.Quit();
      }
    }

    /// <summary>
    /// Yes starts a sign-in whose success opens the leaderboard. No clears the prompt flag here,
    /// since no auth event follows.
    /// </summary>
    void onDialogComplete(bool result)
    {
      if(result)
      {
        _showingLeaderBoard = true;
        Bridge.initGameCenterManager();
      }
      else
      {
        _initializingLeaderboard = false;
      }
    }

    /// <summary>
    /// Success persists the signed-in flag and requests the stored score, which arrives in
    /// onScoreLoaded; a failure leaves _isAutenticated unchanged. The InitGameCenter callback runs
    /// only when this auth was not started from the leaderboard prompt, and the callback and the
    /// prompt flag are both cleared either way.
    /// </summary>
    void onGameCenterAuth(bool resultIsSucceeded)
    {
      Debug.Log("onGameCenterAuth - " + resultIsSucceeded + " - " + _initializingLeaderboard + " - " + _initGameCenterResultAction);
      if(resultIsSucceeded)
      {
        _isAutenticated = true;
        PlayerPrefs.SetInt(GlobalConstants.Persistence.Connected, _isAutenticated ? 1 : 0);

        if(_showingLeaderBoard)
        {
          _showingLeaderBoard = false;
          Bridge.showLeaderboard(StoreService.AndroidIDs[StoreService.Elements.leaderboard_score]);
        }

        Bridge.loadCurrentPlayerScore(StoreService.AndroidIDs[StoreService.Elements.leaderboard_score]);
      }

      if(!_initializingLeaderboard && _initGameCenterResultAction != null)
      {
        _initGameCenterResultAction();
      }
      _initGameCenterResultAction = null;
      _initializingLeaderboard = false;
    }

    /// <summary>
    /// Keeps the higher score on both sides. Example: stored 120 and local 80 raises the local high
    /// score to 120 and saves it; stored 80 and local 120 reports 120 to the leaderboard; equal
    /// scores change nothing.
    /// </summary>
    void onScoreLoaded(bool resultIsSucceeded, int loadedScore)
    {
      Debug.Log("onScoreLoaded - " + resultIsSucceeded + " - " + loadedScore  );
      if(resultIsSucceeded)
      {
        Debug.Log("onScoreLoaded - highScore - " + LevelManager.Instance.HighScore );
        if(loadedScore > LevelManager.Instance.HighScore)
        {
          LevelManager.Instance.HighScore = loadedScore;
          LevelManager.Instance.SaveHighScore();
        }

        if(LevelManager.Instance.HighScore > 0 && LevelManager.Instance.HighScore > loadedScore)
        {
          Bridge.reportScore(LevelManager.Instance.HighScore, StoreService.AndroidIDs[StoreService.Elements.leaderboard_score]);
        }

        // Achievement i is the platform ID of StoreService.Elements value i, so that enum's order
        // must match achievementPoints. Reached achievements are unlocked again on every load.
        for(int i = 0; i < StoreService.achievementPoints.Count; i++)
        {
          if(LevelManager.Instance.MaxEnemiesDefeated >= StoreService.achievementPoints[i])
          {
            Bridge.UnlockAchievement(StoreService.AndroidIDs[(StoreService.Elements)i]);
          }
        }
      }
    }
  }
}
