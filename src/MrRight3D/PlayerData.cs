/*
 * Keeps the player's saved progress: the best stars per level, the star and level totals, the
 * purchase flag, movie progress, the selected character, audio settings, the revive count, and the
 * bought and shared avatar ids. The constructor resets everything to defaults through InitData and
 * then reads ObscuredPrefs in LoadData. Most mutators call SaveData, which rewrites every stored
 * key. Lists are stored as comma-separated integers. LevelClear also detects whether the new star
 * total crosses a coat's unlock threshold.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Text;
using FensaTra;

namespace MrRight3D {
    public class PlayerData {

        /// <summary>
        /// Indexed by level, holding the best stars. It grows only by appending at its end, with
        /// _passedLevel and _allStar updated alongside, so both totals can be rebuilt from it on
        /// load.
        /// </summary>
        private List<ObscuredInt> _levelStarAry;
        private ObscuredInt _passedLevel;
        private ObscuredInt _allStar;
        private ObscuredBool _isPurchased;
        private ObscuredInt _lastMovieId;

        private ObscuredInt _characterId;
        private ObscuredBool _isMusicEnable;
        private ObscuredBool _isSoundEnable;

        private ObscuredLong _reviveTime;

        private List<ObscuredInt> _boughtAvatar;
        private List<ObscuredInt> _sharedAvatar;

        /// <summary>
        /// Not saved; 0 means no newly unlocked character, and it is reset by ClearNewCharacter or
        /// the next LevelClear.
        /// </summary>
        private int _newCharacterId; 

        public int newCharacterId {
            get {
                return _newCharacterId;
            }
        }

        public bool HasNewCharacterUnlock() {
            return _newCharacterId > 0;
        }

        public void ClearNewCharacter() {
            _newCharacterId = 0; 
        }

        public PlayerData () {
            InitData ();
            LoadData ();
        }


        /// <summary>
        /// An index past the end is ignored. An index equal to Count appends a newly passed level.
        /// A lower index keeps the better result. For example, a level with 2 stars replayed for 1
        /// stays at 2 and the total is unchanged, while a replay for 3 raises the total by 1.
        /// </summary>
        public void LevelClear(ObscuredInt levelIndex, ObscuredInt star){
            if(levelIndex < 0 || levelIndex > _levelStarAry.Count){
                return;
            }
            int lastAllStar = _allStar;
            if (levelIndex == _levelStarAry.Count) { 
                _levelStarAry.Add (star);
                _passedLevel++;
                _allStar += star;
            } else {
                int oldStar = StarByLevel(levelIndex);
                star = Mathf.Max(star, oldStar);
                _allStar = _allStar - oldStar + star;
                _levelStarAry [levelIndex] = star;
            }
            // Reset before the scan, so a clear that adds no stars reports no new character.
            _newCharacterId = 0; 
            if (lastAllStar < _allStar) {
                // The first coat in coatList order whose requirement falls in the range
                // (lastAllStar, _allStar] is chosen. For example, going from 9 to 11 stars unlocks
                // a coat needing 10 or 11; if several cross, only the first is kept.
                for (int i = 0; i < FensaTra.Singleton<CharacterManager>.Instance.coatList.Count; i++) {
                    int requireStar = FensaTra.Singleton<CharacterManager>.Instance.coatList [i].star;
                    if (requireStar > lastAllStar && requireStar <= _allStar) {
                        _newCharacterId = FensaTra.Singleton<CharacterManager>.Instance.coatList[i].cid;
                        break; 
                    }
                }
            }
            SaveData ();
        }

        public void MoviePlayEnd(int movieId){
            // Only the highest movie id reached is kept, so replaying an earlier movie never
            // lowers progress.
            _lastMovieId = Mathf.Max(_lastMovieId, movieId);
            SaveData ();
        }

        /// <summary>
        /// Only the first level of a chapter can have a movie before it. Chapters 1–4 need movie
        /// number equal to the chapter, and later chapters need chapter+1, because movie 5 belongs
        /// after chapter 4 in MovieIdAfterGame. It returns 0 once that movie has been watched.
        /// </summary>
        public int MovieIdBeforeGame(int levelIndex) {
            if ((levelIndex%Const.LevelPerChapter) != 0) {
                return 0;
            }
            int chapter = Mathf.FloorToInt((float)levelIndex / Const.LevelPerChapter)+1;
            int movieRequired = chapter<=4? chapter: chapter+1;
            return _lastMovieId < movieRequired? movieRequired: 0;
        }

        /// <summary>
        /// Returns 5 only at the last level of chapter 4 while movie 5 is unwatched. Any other
        /// chapter end requires 0, which _lastMovieId (never below 0 here) already satisfies, so
        /// the result is 0.
        /// </summary>
        public int MovieIdAfterGame(int levelIndex){
            if (((levelIndex+1)%Const.LevelPerChapter) != 0) {
                return 0;
            }
            int chapter = Mathf.FloorToInt((float)levelIndex / Const.LevelPerChapter)+1;
            int movieRequired = chapter==4? 5: 0;
            return _lastMovieId < movieRequired? movieRequired: 0;
        }

        public int StarByLevel(int levelIndex){
            // Levels outside the stored range report 0 stars, which LevelData uses as "not passed
            // before".
            if(levelIndex < 0 || levelIndex >= _levelStarAry.Count){
                return 0;
            }
            return _levelStarAry [levelIndex];
        }

        public bool HasLevelPassed(int levelIndex){
            if(levelIndex < 0){
                return false;
            }
            return levelIndex<_passedLevel;
        }

        public int AllStar(){
            return _allStar;
        }

        public int PassedLevelQty(){
            return _passedLevel;
        }

        public bool isPurchased {
            get{ return _isPurchased;}
            // Each property assignment rewrites all saved keys through SaveData.
            set{_isPurchased = value; SaveData ();}
        }
        public int characterId {
            get{ return _characterId;}
            set{_characterId = value; SaveData ();}
        }

        public bool isSoundEnable {
            get{ return _isSoundEnable;}
            set{_isSoundEnable = value; SaveData ();}
        }
        public bool isMusicEnable {
            get{ return _isMusicEnable;}
            set{_isMusicEnable = value; SaveData ();}
        }

        public long ReviveTime {
            get{ return _reviveTime; }
        }

        public void Revive(){
            _reviveTime ++;
            SaveData (); 
        }

        /// <summary>
        /// Duplicate ids are ignored. Buying also sets _isPurchased, which makes
        /// LevelData.totalLife report unlimited lives.
        /// </summary>
        public void BuyAvatar(int characterId){
            if (!_boughtAvatar.Contains (characterId)) {
                _isPurchased = true;
                _boughtAvatar.Add (characterId);
                SaveData ();
            }
        }

        public bool HasAvatarBought(int characterId) {
            return _boughtAvatar.Contains (characterId);
        }

        public void ShareAvatar(int characterId){
            if (!_sharedAvatar.Contains (characterId)) {
                _sharedAvatar.Add (characterId);
                SaveData ();
            }
        }

        public bool HasAvatarShared(int characterId) {
            return _sharedAvatar.Contains (characterId);
        }

		/// <summary>
		/// LoadData adds onto _passedLevel and _allStar without zeroing them, so InitData must run
		/// first, as the constructor does. Each list is parsed up to its first non-integer piece.
		/// The trailing comma written by SaveData leaves an empty last piece that ends the loop.
		/// For example, "3,2,1," loads [3,2,1], with 3 levels passed and 6 stars.
		/// </summary>
		public void LoadData(){
            // Any stored value other than 1, including an absent key, reads as not purchased.
            _isPurchased = ObscuredPrefs.GetInt(Const.PrefsKey_IsPurchased)==1;
            _lastMovieId = ObscuredPrefs.GetInt(Const.PrefsKey_LastMovie, 0);
			_characterId = ObscuredPrefs.GetInt(Const.PrefsKey_CharacterId, Const.ItemId_Coat);
            _isMusicEnable = ObscuredPrefs.GetBool(Const.PrefsKey_IsMusicEnable, true);
            _isSoundEnable = ObscuredPrefs.GetBool(Const.PrefsKey_IsSoundEnable, true);

            _reviveTime = ObscuredPrefs.GetLong(Const.PrefsKey_ReviveTime, 0);

            string dataString = ObscuredPrefs.GetString (Const.PrefsKey_LevelStarData);
            // A null or empty string means nothing was saved, and the list stays empty.
            if (dataString != null && !string.Empty.Equals (dataString)) {
                string[] starAry = dataString.Split(',');
                _levelStarAry.Clear();
                int star;
                for (int i = 0; i < starAry.Length; i++) {
                    if(int.TryParse(starAry[i], out star)){
                        _levelStarAry.Add (star);
                        this._passedLevel ++;
                        _allStar += star;
                    }else{
                        break;
                    }
                }
            }else{
                _levelStarAry.Clear();
            }

            dataString = ObscuredPrefs.GetString (Const.PrefsKey_BoughtAvatar);
            if (dataString != null && !string.Empty.Equals (dataString)) {
                string[] idAry = dataString.Split(',');
                _boughtAvatar.Clear();
                int id;
                for (int i = 0; i < idAry.Length; i++) {
                    if(int.TryParse(idAry[i], out id)){
                        _boughtAvatar.Add (id);
                    }else{
                        break;
                    }
                }
            }else{
                _boughtAvatar.Clear();
            }

            dataString = ObscuredPrefs.GetString (Const.PrefsKey_SharedAvatar);
            if (dataString != null && !string.Empty.Equals (dataString)) {
                string[] idAry = dataString.Split(',');
                _sharedAvatar.Clear();
                int id;
                for (int i = 0; i < idAry.Length; i++) {
                    if(int.TryParse(idAry[i], out id)){
                        _sharedAvatar.Add (id);
                    }else{
                        break;
                    }
                }
            }else{
                _sharedAvatar.Clear();
            }
            
        }
        /// <summary>
        /// Each list is written with a trailing separator; for example, stars [3,2] become "3,2,".
        /// _passedLevel and _allStar are not stored, because LoadData rebuilds them from the star
        /// list, and _newCharacterId is not stored either.
        /// </summary>
        public void SaveData(){
            StringBuilder builder = new StringBuilder (string.Empty);
            string separator = ",";
            for (int i=0; i<_levelStarAry.Count; i++) {
                builder.Append ((int)_levelStarAry[i]);
                builder.Append (separator);
            }
            ObscuredPrefs.SetString (Const.PrefsKey_LevelStarData, builder.ToString());
            // The builder is emptied so the next list starts from a blank string.
            builder.Remove(0, builder.Length);
            for (int i=0; i<_boughtAvatar.Count; i++) {
                builder.Append ((int)_boughtAvatar[i]);
                builder.Append (separator);
            }
            ObscuredPrefs.SetString (Const.PrefsKey_BoughtAvatar, builder.ToString());
            builder.Remove(0, builder.Length);
            for (int i=0; i<_sharedAvatar.Count; i++) {
                builder.Append ((int)_sharedAvatar[i]);
                builder.Append (separator);
            }
            ObscuredPrefs.SetString (Const.PrefsKey_SharedAvatar, builder.ToString());

            ObscuredPrefs.SetInt (Const.PrefsKey_IsPurchased, (_isPurchased?1:0));
            ObscuredPrefs.SetInt (Const.PrefsKey_LastMovie, _lastMovieId);
            ObscuredPrefs.SetInt (Const.PrefsKey_CharacterId, _characterId);
            ObscuredPrefs.SetBool (Const.PrefsKey_IsMusicEnable, _isMusicEnable);
            ObscuredPrefs.SetBool (Const.PrefsKey_IsSoundEnable, _isSoundEnable);
            ObscuredPrefs.SetLong (Const.PrefsKey_ReviveTime, _reviveTime);

        }

		/// <summary>
		/// Sets the defaults that LoadData then overrides for each key present. Allocating the
		/// lists here lets LoadData and SaveData assume they are non-null.
		/// </summary>
		private void InitData(){
            if (_levelStarAry == null) {
                _levelStarAry = new List<ObscuredInt> ();
            } else {
                _levelStarAry.Clear ();
            }

            if (_boughtAvatar == null) {
                _boughtAvatar = new List<ObscuredInt> ();
            } else {
                _boughtAvatar.Clear ();
            }

            if (_sharedAvatar == null) {
                _sharedAvatar = new List<ObscuredInt> ();
            } else {
                _sharedAvatar.Clear ();
            }
            _passedLevel = 0;
            _allStar = 0;
            _isPurchased = false;
            _lastMovieId = 0;
            _characterId = Const.ItemId_Coat;
            _isMusicEnable = true;
            _isSoundEnable = true;
		}
    }
}
