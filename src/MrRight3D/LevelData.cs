/*
 * Holds the state of one attempt at one level. Create builds it from the level config, the
 * player's saved progress and the current coat. During play, the timer accumulates time only after
 * StartTimer, lives drop through ReduceLife, and picked-up items wait in an unsaved set until a
 * named checkpoint commits them. CalculateScore then awards 1 to 3 stars from the committed item
 * count and the clear time. Numeric and flag fields use obscured types from the anti-cheat
 * library.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using FensaTra;

namespace MrRight3D {
    public class LevelData {

        private ObscuredInt _chapter;
        private ObscuredInt _levelIndex;
        private ObscuredString _name;

        private ObscuredFloat _clearTime;
        /// <summary>
        /// Starts paused, so TimerUp adds nothing until StartTimer is called.
        /// </summary>
        private bool _timerPaused = true; 
        private ObscuredInt _totalLife = 0;
        private ObscuredFloat _advisedClearTime;
        private ObscuredInt _curLife;
        private ObscuredInt _starOnStart;
        private ObscuredInt _nextCoatStar;
        private ObscuredInt _advisedCollectionNum;
        private ObscuredBool _popRate;

        /// <summary>
        /// Items picked up since the last checkpoint wait here. SetCheckPoint with a non-empty name
        /// moves them into _savedItemIds; otherwise they are dropped.
        /// </summary>
        private Dictionary<string, bool> _unsavedItemIds = new Dictionary<string, bool>();
        /// <summary>
        /// Keyed by item id, so collecting the same id twice counts once in collectionNum.
        /// </summary>
        private Dictionary<string, bool> _savedItemIds = new Dictionary<string, bool>();
        private ObscuredString _checkPoint;
        private ObscuredFloat _checkPointTime;

        private ObscuredBool _isFirstInChapter;
        private ObscuredBool _isLastInChapter;
        private ObscuredBool _hasPassedBefore;

        public int chapter{
            get{return _chapter;}
            private set{_chapter=value;}
        }
        public int levelIndex{
            get{return _levelIndex;}
            private set{_levelIndex=value;}
        }
        public string name{
            get{return _name;}
            private set{_name=value;}
        }
        public float clearTime{
            get{return _clearTime;}
            set{_clearTime=value;}
        }
        public float advisedClearTime{
            get{return _advisedClearTime;}
            private set{_advisedClearTime=value;}
        }
        public int curLife{
            get{return _curLife;}
			private set{
				// Capped at Const.UnlimitHeart but not floored, so a large ReduceLife count can
				// push it below zero.
				_curLife=Mathf.Min(Const.UnlimitHeart, value);
			}
        }
        public int totalLife{
            // Purchased players get Const.UnlimitHeart whatever was stored. RecoverAllLife reads
            // this getter, so the purchase state at that moment decides the starting lives.
            get{return GameManager.Instance.playerData.isPurchased?Const.UnlimitHeart:_totalLife;}
			private set{_totalLife = Mathf.Min(Const.UnlimitHeart, value);}
        }
        public int starOnStart{
            get{return _starOnStart;}
            private set{_starOnStart=value;}
        }

        public int nextCoatStarOnStart{
            get{return _nextCoatStar;}
            private set{_nextCoatStar=value;}
        }

        public bool popRate{
            get{return _popRate;}
            private set{_popRate=value;}
        }
        public int advisedCollectionNum{
            get{return _advisedCollectionNum;}
            private set{_advisedCollectionNum=value;}
        }

        public Dictionary<string, bool> itemIds{
            get{return _savedItemIds;}
        }
        public int collectionNum{
            get{return _savedItemIds.Count;}
        }
        public int unSavedCollectionNum{
            get{return _unsavedItemIds.Count;}
        }
        public string checkPoint{
            get{return _checkPoint;}
            // Setting a checkpoint also records the elapsed _clearTime as the time to return to.
            private set{
                _checkPoint=value;
                _checkPointTime=_clearTime;
            }
        }
        public float checkPointTime {
            get{return _checkPointTime;}
        }
        public bool checkPointExist {
            get {return !string.IsNullOrEmpty(checkPoint); }
        }
        public bool isFirstInChapter{
            get{return _isFirstInChapter;}
            private set{_isFirstInChapter=value;}
        }
        public bool isLastInChapter{
            get{return _isLastInChapter;}
            private set{_isLastInChapter=value;}
        }
        public bool hasPassedBefore{
            get{return _hasPassedBefore;}
            private set{_hasPassedBefore=value;}
        }

        /// <summary>
        /// Chapter and position follow from the index. For example, if Const.LevelPerChapter were
        /// 10, levelIndex 9 gives chapter 1 and is last in its chapter (10 % 10 == 0). levelIndex
        /// 10 gives chapter 2 and is first (11 % 10 == 1).
        /// </summary>
        public static LevelData Create(string levelName, int levelIndex, LevelConfig config, PlayerData playerData) {
            LevelData newLevelData = new LevelData ();
            CoatData myCoat = CharacterManager.Instance.CoatDataByCharacterId (playerData.characterId);
			CoatData nextCoat = CharacterManager.Instance.NextUnavailableCharacter ();
            // The coat's life bonus is added to the config's base life, and the setter caps the
            // sum at Const.UnlimitHeart.
            newLevelData.totalLife = config.life+myCoat.additionLife;
            newLevelData.advisedClearTime = config.starTime;
            newLevelData.advisedCollectionNum = config.starCollection;
            newLevelData.name = levelName;
            newLevelData.levelIndex = levelIndex;
            newLevelData.chapter = Mathf.FloorToInt((float)levelIndex / Const.LevelPerChapter)+1;
            newLevelData.isFirstInChapter = (levelIndex+1) % Const.LevelPerChapter == 1;
            newLevelData.isLastInChapter = (levelIndex+1) % Const.LevelPerChapter == 0;
            newLevelData.hasPassedBefore = playerData.StarByLevel(levelIndex) > 0;

            // The popRate config flag applies only while the level has never earned a star.
            newLevelData.popRate = newLevelData.hasPassedBefore ? false : config.popRate;
            newLevelData.starOnStart = playerData.AllStar();
			// If NextUnavailableCharacter returns null, the value falls back to 999.
			newLevelData.nextCoatStarOnStart = nextCoat!=null? nextCoat.star: 999;
            // This must follow the totalLife assignment, because it copies totalLife into curLife.
            newLevelData.RecoverAllLife();

            return newLevelData;
        }

        public void StartTimer() {
            _timerPaused = false;
        }
        public void PauseTimer() {
            _timerPaused = true;
        }

        public void TimerUp(float deltaTime){
            if (!_timerPaused) {
                clearTime += deltaTime;
            }
        }

        /// <summary>
        /// At Const.UnlimitHeart, lives never drop. For example, with curLife 3 and count 1 the
        /// result is 2.
        /// </summary>
        public void ReduceLife(int count = 1){
            if(curLife < Const.UnlimitHeart){
                curLife-=count;
            }
        }

        public void RecoverAllLife(){
            curLife = totalLife;
        }

        public void CollectionItem(string uniqueId) {
            _unsavedItemIds[uniqueId] = true;
        }

        public void ClearUnSavedItem() {
            _unsavedItemIds.Clear();
        }

        /// <summary>
        /// A non-empty name commits the pending items. An empty or null name clears the checkpoint
        /// and discards them. Either way the unsaved set is emptied, and the returned time is the
        /// clearTime at this call.
        /// </summary>
        public float SetCheckPoint(string name) {
            checkPoint = name;
            if (!string.IsNullOrEmpty(name)) {
                foreach (KeyValuePair<string, bool> item in _unsavedItemIds) {
                    _savedItemIds[item.Key] = item.Value;
                }
            }

            ClearUnSavedItem();
            return checkPointTime;
        }


        /// <summary>
        /// Starts at 1 and adds one for each met condition. For example, 5 items collected of 5
        /// advised, with clearTime 70 against 60 advised, scores 2.
        /// </summary>
        public ObscuredInt CalculateScore() {
            int score = 1;
            if (Condition2Success ()) {
                score++;
            }
            if (Condition3Success ()) {
                score++;
            }
            return score;
        }

        public bool Condition2Success(){
            // Only items committed by a checkpoint count here.
            return collectionNum>=advisedCollectionNum;
        }
        /// <summary>
        /// Finishing exactly on the advised time still passes.
        /// </summary>
        public bool Condition3Success(){
            return clearTime<=advisedClearTime;
        }
    }
}
