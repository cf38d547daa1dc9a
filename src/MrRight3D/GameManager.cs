using UnityEngine;
using System.Collections.Generic;
using FensaTra;

namespace MrRight3D
{
	/// <summary>
	/// The game's start and flow: opens the home screen, loads levels with their player, runs the
	/// level timer and answers checkpoints, death, pause and bullet time.
	/// </summary>
	public class GameManager : Singleton<GameManager>
	{
		public delegate void LoadLevelCallback ();
		public delegate void BulletTimeCallback ();

		/// <summary>
		/// Name of the level root's child where the player is spawned.
		/// </summary>
		public static readonly string START_POINT = "StartPoint";

		public List<string> levelList = new List<string> ();
		[Header ("Stars each chapter needs, chapter 1 first")]
		public int[] chapterStarNeeds;
		[Header ("Interstitial chance on a level start")]
		public float staticAdPercent;
		public float bulletTimeScale = 0.3f;

		private PlayerData _playerData;
		private GameStatusType _gameStatus = GameStatusType.WAITING_FOR_START;
		private GameObject _level;
		private LoadingWindow _loadingWindow;
		private DirectionType _checkPointDirection;

		public PlayerData playerData
		{
			get
			{
				if (_playerData == null)
				{
					_playerData = new PlayerData ();
				}
				return _playerData;
			}
		}

		public int curLvIndex { get; private set; }
		public LevelData levelData { get; private set; }
		public PlayerController curPlayerCtrl { get; private set; }

		/// <summary>
		/// Leaving a level (WAITING_FOR_START) lets the world run again and brings back the menu music.
		/// </summary>
		public GameStatusType gameStatus
		{
			get { return _gameStatus; }
			set
			{
				_gameStatus = value;
				if (value == GameStatusType.WAITING_FOR_START)
				{
					Time.timeScale = 1f;
					SoundManager.Instance.PlayMusic (MusicType.UI);
				}
			}
		}

		#region override function
		void Start ()
		{
			UIManager.Instance.Open<HomeUI> ();
			SoundManager.Instance.PlayMusic (MusicType.UI);
		}

		void Update ()
		{
			// The phone's back button.
			if (Input.GetKeyDown (KeyCode.Escape))
			{
				UIManager.Instance.OnBackTap ();
			}
			if (_loadingWindow != null)
			{
				_loadingWindow.UpdatePercent (LevelLoader.Instance.percent);
			}
			if (levelData != null)
			{
				// In bullet time the player keeps its pace, and so does its clock.
				levelData.TimerUp ((curPlayerCtrl != null && curPlayerCtrl.bulletTime) ? Time.unscaledDeltaTime : Time.deltaTime);
			}
		}
		#endregion

		#region public function
		public bool IsGameStatus (GameStatusType status)
		{
			return _gameStatus == status;
		}

		/// <summary>
		/// 1-based chapter id; a chapter outside the list needs no star.
		/// </summary>
		public int StarNeedByChapterId (int chapterId)
		{
			if (chapterStarNeeds == null || chapterId < 1 || chapterId > chapterStarNeeds.Length)
			{
				return 0;
			}
			return chapterStarNeeds [chapterId - 1];
		}

		public int StarAmountInAll ()
		{
			return levelList.Count * 3;
		}

		/// <summary>
		/// Loads "Levels/name" behind the loading window, spawns the chosen coat at the level's start
		/// point, then shows the story before the level (only when checkStory) or the level's UI.
		/// </summary>
		public void LoadLevel (string name, LoadLevelCallback callback, bool checkStory)
		{
			// A restart from the pause panel comes here with the world stopped.
			Time.timeScale = 1f;
			_loadingWindow = UIManager.Instance.PopWindow (UIWindow.Loading) as LoadingWindow;
			curLvIndex = levelList.IndexOf (name);
			LevelLoader.Instance.Load ("Levels/" + name, delegate (GameObject level)
			{
				_level = level;
				levelData = LevelData.Create (name, curLvIndex, level.GetComponent<LevelConfig> (), playerData);
				CoatData coat = CharacterManager.Instance.CoatDataByCharacterId (playerData.characterId);
				GameObject player = Instantiate (coat.prefab);
				player.transform.position = level.transform.Find (START_POINT).position;
				curPlayerCtrl = player.GetComponent<PlayerController> ();
				curPlayerCtrl.coat = coat;
				gameStatus = GameStatusType.TAP_FOR_START;
				UIManager.Instance.FindUI<InGameUI> ().staticAdPercent = staticAdPercent;
				if (_loadingWindow != null)
				{
					_loadingWindow.Close ();
					_loadingWindow = null;
				}
				int movieId = checkStory ? playerData.MovieIdBeforeGame (curLvIndex) : 0;
				if (movieId > 0)
				{
					OpenStory (movieId, StoryEnterType.BeforeLevel);
				}
				else
				{
					UIManager.Instance.Open<InGameUI> ();
				}
				SoundManager.Instance.PlayMusic (MusicType.Level);
				if (callback != null)
				{
					callback ();
				}
			}, CleanUpLevel);
		}

		public void LoadCurrentLevel ()
		{
			LoadLevel (levelList [curLvIndex], null, false);
		}

		public void LoadNextLevel ()
		{
			LoadLevel (levelList [curLvIndex + 1], null, true);
		}

		public void OnTouchScreen ()
		{
			if (IsGameStatus (GameStatusType.STARTED))
			{
				curPlayerCtrl.SwitchMoveDirection (true);
			}
		}

		public void PauseGame ()
		{
			Time.timeScale = 0f;
			levelData.PauseTimer ();
			gameStatus = GameStatusType.PAUSE;
		}

		public void ResumeGame ()
		{
			Time.timeScale = curPlayerCtrl.bulletTime ? bulletTimeScale : 1f;
			levelData.StartTimer ();
			gameStatus = GameStatusType.STARTED;
		}

		/// <summary>
		/// The world slows down while the player walks on unscaled time.
		/// </summary>
		public void EnterBulletTime ()
		{
			Time.timeScale = bulletTimeScale;
			curPlayerCtrl.bulletTime = true;
			SoundManager.Instance.PlaySound (SoundType.EnterBulletTime);
		}

		public void ExitBulletTime (BulletTimeCallback callback)
		{
			Time.timeScale = 1f;
			curPlayerCtrl.bulletTime = false;
			SoundManager.Instance.PlaySound (SoundType.ExitBulletTime);
			if (callback != null)
			{
				callback ();
			}
		}

		public Vector3 GetPlayerScreenPoint ()
		{
			return Camera.main.WorldToScreenPoint (curPlayerCtrl.transform.position);
		}

		/// <summary>
		/// The level_end checkpoint wins the level, with the items picked since the last checkpoint;
		/// any other one is saved with the time it was reached.
		/// </summary>
		public void OnCheckPoint (CheckPoint cp)
		{
			if (CheckPoint.LEVEL_END.Equals (cp.uniqueId))
			{
				gameStatus = GameStatusType.WAITING_FOR_START;
				levelData.PauseTimer ();
				levelData.SetCheckPoint (cp.uniqueId);
				playerData.LevelClear (curLvIndex, levelData.CalculateScore ());
				UIManager.Instance.Close<InGameUI> ();
				int movieId = playerData.MovieIdAfterGame (curLvIndex);
				if (movieId > 0)
				{
					OpenStory (movieId, StoryEnterType.AfterLevel);
				}
				else
				{
					UIManager.Instance.Open<GameWinUI> ();
				}
				return;
			}
			// The player comes back facing the way it went through.
			_checkPointDirection = curPlayerCtrl.curDirection;
			levelData.SetCheckPoint (cp.uniqueId);
			cp.BarriersAppear (CommonFunc.TransSecondToString (levelData.clearTime, false));
		}

		public void OnPlayerDead ()
		{
			gameStatus = GameStatusType.WAITING_FOR_START;
			levelData.PauseTimer ();
			SoundManager.Instance.PlaySound (SoundType.Death);
			UIManager.Instance.Close<InGameUI> ();
			UIManager.Instance.Open<GameOverUI> ();
		}

		public void ClearCheckPoint ()
		{
			levelData.SetCheckPoint (null);
		}

		/// <summary>
		/// Revives the player at the saved checkpoint, with the clock as it was there and the items
		/// picked up since dropped and back in the level.
		/// </summary>
		public void ResetCurrentLevelToCheckPoint ()
		{
			CheckPoint cp = CheckPoint.CheckPointByName (levelData.checkPoint);
			curPlayerCtrl.Revive (cp.restartPosition, _checkPointDirection);
			levelData.clearTime = levelData.checkPointTime;
			levelData.ClearUnSavedItem ();
			foreach (Prop prop in _level.GetComponentsInChildren<Prop> (true))
			{
				if (prop.propType == PropType.StorageAble && !levelData.itemIds.ContainsKey (prop.uniqueId))
				{
					prop.gameObject.SetActive (true);
				}
			}
			gameStatus = GameStatusType.TAP_FOR_START;
			SoundManager.Instance.PlaySound (SoundType.Revive);
			SoundManager.Instance.PlayMusic (MusicType.Level);
			UIManager.Instance.Open<InGameUI> ();
		}
		#endregion

		#region private function
		/// <summary>
		/// Removes the old level and player at once: a deferred destroy would unregister the new
		/// level's checkpoints, which share their ids.
		/// </summary>
		private void CleanUpLevel ()
		{
			if (_level != null)
			{
				DestroyImmediate (_level);
			}
			if (curPlayerCtrl != null)
			{
				DestroyImmediate (curPlayerCtrl.gameObject);
			}
			CheckPoint.ResetCheckPointList ();
		}

		private void OpenStory (int movieId, StoryEnterType enterType)
		{
			StoryUI ui = UIManager.Instance.FindUI<StoryUI> ();
			ui.movieId = movieId;
			ui.enterType = enterType;
			UIManager.Instance.Open<StoryUI> ();
		}
		#endregion
	}
}
