/*
 * Fills a page of LevelButtons with consecutive level ids and forwards their clicks. Awake
 * subscribes CallLevelButtonClicked to each button. InitPage picks each button's state by
 * comparing its id with maxLevel. Clicks then reach any listeners added with
 * AddLevelButtonClickedListener.
 */
using FensaTra;
using UnityEngine;

namespace MrRight3D
{
    public class LevelPage : MonoBehaviour
    {
        public delegate void OnLevelButtonClicked(int levelId);

        public GameObject levelBtnPrefab;
        public LevelButton[] levelBtns;
        private OnLevelButtonClicked _callback;

        #region MonoBehaviour
        void Awake()
        {
            // Subscribing once here means InitButton only has to wire each Button itself.
            for (var i = 0; i < levelBtns.Length; ++i)
            {
                levelBtns[i].AddClickListener(CallLevelButtonClicked);
            }
        }
        #endregion

        public void AddLevelButtonClickedListener(OnLevelButtonClicked callback)
        {
            if (_callback == null)
            {
                _callback = callback;
            }
            else
            {
                _callback += callback;
            }
        }

        public void RemoveLevelButtonClickedListener(OnLevelButtonClicked callback)
        {
            if (_callback != null)
            {
                _callback -= callback;
            }
        }

        public void InitPage(int maxLevel, int startLevel)
        {
            for (var i = 0; i < levelBtns.Length; ++i)
            {
                LevelType type;
                var star = 0;
                var realId = startLevel + i;
                // Example: startLevel 10, maxLevel 12 and four buttons give 10 and 11 passed with
                // stars from player data, 12 waiting and 13 disabled.
                if (realId == maxLevel)
                {
                    type = LevelType.Wait;
                }
                else if (realId < maxLevel)
                {
                    type = LevelType.Passed;
                    star = Singleton<GameManager>.Instance.playerData.StarByLevel(realId);
                }
                else
                {
                    type = LevelType.Disable;
                }
                levelBtns[i].InitButton(type, realId, star);
            }
        }

        void CallLevelButtonClicked(int levelId)
        {
            if (_callback != null)
            {
                _callback(levelId);
            }
        }
    }
}
