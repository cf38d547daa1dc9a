/*
 * Drives the level-complete screen. When it opens, it scores the finished level, fills in the
 * three condition texts and the coat star bar, then lets animator clip-complete events run the
 * star reveal. The WinIn clip ends by starting small star 1. Each small star whose condition
 * passed awards a big star, and each big star's end looks for the next passed condition; when none
 * remain, OnResultComplete handles unlocks, the rate prompt and touch. The reveal's state lives in
 * a WinResult that UpdateUI rebuilds, and buttons that leave the screen play the Out clip and run
 * a stored callback when it ends.
 */
namespace MrRight3D
{
    using DG.Tweening;
    using FensaTra;
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.Extensions;
    using UnityEngine.UI;

    public class GameWinUI : UIBase
    {
        [Header("Texts")]
        public UnityEngine.UI.Text ConditionText1;
        public UnityEngine.UI.Text ConditionText2;
        public UnityEngine.UI.Text ConditionText3;
        public UnityEngine.UI.Text StarNumText;
        [Header("Buttons")]
        public UnityEngine.UI.Button LevelBtn;
        public UnityEngine.UI.Button RestartBtn;
        public UnityEngine.UI.Button NextBtn;
        public UnityEngine.UI.Button ShareBtn;
        public UnityEngine.UI.Button WeChatShareBtn;
        public UnityEngine.UI.Button WeiboShareBtn;
        public UnityEngine.UI.Button SystemShareBtn;
        [Header("Progress")]
        public UnityEngine.UI.Image StarProgress;
        private Animator _animator;
        private Localizatron _localization;
        /// <summary>
        /// Kept in a field so the unlock popup's button handlers, which run later, can still act on
        /// the same character.
        /// </summary>
        private int _newCharacterId;
        /// <summary>
        /// Multicast delegate: each CloseWithAnimation call adds to it, and OnOutComplete invokes
        /// it once and then clears it.
        /// </summary>
        private CloseCompleteCallback _closeCallback;
        /// <summary>
        /// A star number 1 to 3 is appended to this and the small-star prefix below to build the
        /// animator bool names, e.g. Star2 or SmallStar3.
        /// </summary>
        private static readonly string ANIM_KEY_STAR_PREFIX = "Star";
        private static readonly string ANIM_KEY_SMALL_STAR_PREFIX = "SmallStar";
        private static readonly string ANIM_KEY_OUT = "Out";
        private static readonly string ANIM_KEY_SHARE_OPEN = "ShareOpen";
        private static readonly string ANIM_KEY_SHARE = "Share";
        /// <summary>
        /// Replaced on each UpdateUI; the reveal chain then changes it in place as stars finish.
        /// </summary>
        private WinResult _result;

        /// <summary>
        /// Awards the next big star. The coat bar moves up one star unless it has already reached
        /// coatTargetStar. Then it plays the sound for this star number, sets that star's animator
        /// bool and advances the counter. Example: with curBigStarNum 2 it plays Star2 and sets
        /// Star2, leaving 3 for the next call.
        /// </summary>
        private void AddBigStar()
        {
            if (this._result.coatCurStar < this._result.coatTargetStar)
            {
                this._result.coatCurStar++;
                this.UpdateStarProgress(true);
            }
            this.PlayStarSound(this._result.curBigStarNum);
            this._animator.SetBool(ANIM_KEY_STAR_PREFIX + this._result.curBigStarNum, true);
            this._result.curBigStarNum++;
        }

        private void Awake()
        {
            this._localization = HESingleton<Localizatron>.Instance;
            this._animator = base.GetComponent<Animator>();
            // These clip-complete hooks drive the whole reveal; each small-star clip passes its
            // own star number to OnSmallStarComplete, and all three big-star clips share one
            // handler. If the animator is not yet initialized when Open runs, OnInitComplete fills
            // the UI instead.
            this._animator.AddCompleteEvent("WinOut", "OnOutComplete", 0).AddCompleteEvent("WinIn", "OnInComplete", 0).AddCompleteEvent("WinSmallStar1", "OnSmallStarComplete", 1, 0).AddCompleteEvent("WinSmallStar2", "OnSmallStarComplete", 2, 0).AddCompleteEvent("WinSmallStar3", "OnSmallStarComplete", 3, 0).AddCompleteEvent(new string[] { "Win1Star", "Win2Star", "Win3Star" }, "OnBigStarComplete").OnInitializeComplete(new AnimatorInitCallback(this.OnInitComplete));
            this.LevelBtn.onClick.AddListener(new UnityAction(this.OnLevelBtnClick));
            this.RestartBtn.onClick.AddListener(new UnityAction(this.OnRestartBtnClick));
            this.NextBtn.onClick.AddListener(new UnityAction(this.OnNextBtnClick));
            this.ShareBtn.onClick.AddListener(new UnityAction(this.OnShareBtnClick));
            this.WeChatShareBtn.onClick.AddListener(new UnityAction(this.WeChatShareBtnClick));
            this.WeiboShareBtn.onClick.AddListener(new UnityAction(this.WeiboShareBtnClick));
            this.SystemShareBtn.onClick.AddListener(new UnityAction(this.SystemShareBtnClick));
        }

        /// <summary>
        /// Only starts the exit clip; the callback waits for OnOutComplete, so the next screen
        /// opens after this one has animated out. Two calls before the clip ends queue both
        /// callbacks.
        /// </summary>
        private void CloseWithAnimation(CloseCompleteCallback callback = null)
        {
            this._animator.SetBool(ANIM_KEY_OUT, true);
            this._closeCallback += callback;
        }

        private bool GetShareOpen() => 
            this._animator.GetBool(ANIM_KEY_SHARE_OPEN);

        /// <summary>
        /// Runs when any big-star clip ends. It scans the conditions after the last finished small
        /// star for the next passed one and plays that small star, so failed conditions get no
        /// small star at all. Example: results [true, false, true] after small star 1 skip 2 and
        /// play 3. When nothing passed is left, the reveal is over.
        /// </summary>
        private void OnBigStarComplete()
        {
            if (this._result.curSmallStarIndex < 3)
            {
                for (int i = this._result.curSmallStarIndex + 1; i <= 3; i++)
                {
                    if (this._result.conditionResult[i - 1])
                    {
                        this.SetSmallStar(i);
                        return;
                    }
                }
            }
            this.OnResultComplete();
        }

        /// <summary>
        /// Condition 1 is always marked passed in UpdateUI, so starting with small star 1 always
        /// leads to at least one big star.
        /// </summary>
        private void OnInComplete()
        {
            this._animator.SetBool(ANIM_KEY_SHARE, true);
            this.SetSmallStar(1);
        }

        private void OnInitComplete()
        {
            this.UpdateUI();
        }

        private void OnLevelBtnClick()
        {
            // Touch stays off through the exit clip; the level picker is set to the current
            // level's chapter before it opens.
            FensaTra.Singleton<UIManager>.Instance.DisableUITouch();
            SelectLevelUI levelPanel = FensaTra.Singleton<UIManager>.Instance.FindUI<SelectLevelUI>();
            levelPanel.UseLevelChapter(FensaTra.Singleton<GameManager>.Instance.curLvIndex);
            this.CloseWithAnimation(new CloseCompleteCallback(FensaTra.Singleton<UIManager>.Instance.Open<SelectLevelUI>));
        }

        private void OnNextBtnClick()
        {
            FensaTra.Singleton<UIManager>.Instance.DisableUITouch();
            // True when the finished level is the last one of its chapter, e.g. index 11 when a
            // chapter has 12 levels.
            if (((FensaTra.Singleton<GameManager>.Instance.curLvIndex + 1) % Const.LevelPerChapter) == 0)
            {
                int nextChapter = FensaTra.Singleton<GameManager>.Instance.levelData.chapter + 1;
                // Rounds up so a partly filled last chapter still counts, e.g. 25 levels at 12 per
                // chapter gives 3 chapters.
                int chapterCount = Mathf.CeilToInt(((float) FensaTra.Singleton<GameManager>.Instance.levelList.Count) / Const.LevelPerChapter);
                // If there is no next chapter, or the player's total stars are below what it
                // needs, this goes to the level picker instead of loading the next level.
                if ((nextChapter > chapterCount) || (FensaTra.Singleton<GameManager>.Instance.StarNeedByChapterId(nextChapter) > FensaTra.Singleton<GameManager>.Instance.playerData.AllStar()))
                {
                    this.CloseWithAnimation(new CloseCompleteCallback(FensaTra.Singleton<UIManager>.Instance.Open<SelectLevelUI>));
                    return;
                }
            }
            this.CloseWithAnimation(new CloseCompleteCallback(FensaTra.Singleton<GameManager>.Instance.LoadNextLevel));
        }

        private void OnOutComplete()
        {
            // The screen closes first, then the queued callback runs once; clearing it keeps a
            // later close from repeating the same move.
            this.Close();
            if (this._closeCallback != null)
            {
                this._closeCallback();
                this._closeCallback = null;
            }
        }

        private void OnRestartBtnClick()
        {
            FensaTra.Singleton<UIManager>.Instance.DisableUITouch();
            FensaTra.Singleton<GameManager>.Instance.ClearCheckPoint();
            this.CloseWithAnimation(new CloseCompleteCallback(FensaTra.Singleton<GameManager>.Instance.LoadCurrentLevel));
        }

        /// <summary>
        /// End of the reveal. A pending character unlock comes first: it reports the clothes
        /// achievements, shows the new character and opens the unlock popup, and the rate prompt
        /// can then only follow from that popup's cancel button. Without an unlock, the level's
        /// popRate flag decides on the rate prompt. Touch is enabled here only when neither popup
        /// opens.
        /// </summary>
        private void OnResultComplete()
        {
            if (FensaTra.Singleton<GameManager>.Instance.playerData.HasNewCharacterUnlock())
            {
                this._newCharacterId = FensaTra.Singleton<GameManager>.Instance.playerData.newCharacterId;
                int availableCount = FensaTra.Singleton<CharacterManager>.Instance.AvailableCharacterCount();
                int totalCount = FensaTra.Singleton<CharacterManager>.Instance.CharacterCount();
                // Exact counts of 2, 4, 7 and 10 characters mark those achievements complete, and
                // having every character marks FashionMaster complete.
                if (availableCount == 2)
                {
                    HEGameKit.ReportAchievement(Const.FirstClothesUnlocked, 100.0, true);
                }
                else if (availableCount == 4)
                {
                    HEGameKit.ReportAchievement(Const.ClothesUnlocked3, 100.0, true);
                }
                else if (availableCount == 7)
                {
                    HEGameKit.ReportAchievement(Const.ClothesUnlocked6, 100.0, true);
                }
                else if (availableCount == 10)
                {
                    HEGameKit.ReportAchievement(Const.ClothesUnlocked9, 100.0, true);
                }
                else if (availableCount == totalCount)
                {
                    HEGameKit.ReportAchievement(Const.FashionMaster, 100.0, true);
                }
                // Progress counts characters beyond the first against each threshold:
                // (availableCount - 1) divided by 3, 6, 9 or all but one. Example: availableCount
                // 3 gives 100*2/3 ≈ 66.7 for ClothesUnlocked3 and 100*2/6 ≈ 33.3 for
                // ClothesUnlocked6, neither complete.
                if (availableCount < 4)
                {
                    double progress3 = 100f * (availableCount - 1) / 3f;
                    HEGameKit.ReportAchievement(Const.ClothesUnlocked3, progress3, progress3 >= 100.0);
                }
                if (availableCount < 7)
                {
                    double progress6 = 100f * (availableCount - 1) / 6f;
                    HEGameKit.ReportAchievement(Const.ClothesUnlocked6, progress6, progress6 >= 100.0);
                }
                if (availableCount < 10)
                {
                    double progress9 = 100f * (availableCount - 1) / 9f;
                    HEGameKit.ReportAchievement(Const.ClothesUnlocked9, progress9, progress9 >= 100.0);
                }
                if (availableCount < totalCount)
                {
                    // The float factor makes this a float division even though both counts are
                    // ints.
                    double progressAll = 100f * (availableCount - 1) / (totalCount - 1);
                    HEGameKit.ReportAchievement(Const.FashionMaster, progressAll, progressAll >= 100.0);
                }
                FensaTra.Singleton<CharacterManager>.Instance.ColorCharacter(this._newCharacterId);
                // The shown model keeps its own y and z but takes the x position of the unlocked
                // character's transform.
                Transform shownTransform = FensaTra.Singleton<CharacterManager>.Instance.Show(1);
                Transform characterTransform = FensaTra.Singleton<CharacterManager>.Instance.TransformByCharacterId(this._newCharacterId);
                Vector3 position = shownTransform.position;
                position.x = characterTransform.position.x;
                shownTransform.position = position;
                // Cleared as soon as the unlock is presented, before the player chooses either
                // popup button.
                FensaTra.Singleton<GameManager>.Instance.playerData.ClearNewCharacter();
                FensaTra.Singleton<SoundManager>.Instance.PlaySound(SoundType.Unlock);
                OkWindow popWin = FensaTra.Singleton<UIManager>.Instance.PopWindow(UIWindow.NewCloth) as OkWindow;
                Text nameText = popWin.texts[0];
                Text starText = popWin.texts[1];
                CoatData newCharacterData = FensaTra.Singleton<CharacterManager>.Instance.CoatDataByCharacterId(this._newCharacterId);
                // The first popup text is the translated name, a line break, then the ability
                // descriptions joined with commas.
                nameText.text = $"{HESingleton<Localizatron>.Instance.Translate(newCharacterData.nameKey)}\n{newCharacterData.GetAbilityDesc(",")}";
                starText.text = HESingleton<Localizatron>.Instance.Translate(newCharacterData.star.ToString());
                // Accepting equips the new character, hides the model and shows a notification
                // bar; declining only hides the model and may lead to the rate prompt.
                popWin.okBtnOnClick = delegate {
                    FensaTra.Singleton<GameManager>.Instance.playerData.characterId = this._newCharacterId;
                    FensaTra.Singleton<CharacterManager>.Instance.Hide();
                    popWin.Close();
                    NotificationBar bar = FensaTra.Singleton<UIManager>.Instance.PopWindow(UIWindow.NotificationBar) as NotificationBar;
                    bar.SetInfo(HESingleton<Localizatron>.Instance.Translate("notification_cloth_change"), newCharacterData.icon);
                };
                popWin.cancelBtnOnClick = delegate {
                    FensaTra.Singleton<CharacterManager>.Instance.Hide();
                    popWin.Close();
                    if (FensaTra.Singleton<GameManager>.Instance.levelData.popRate)
                    {
                        this.PopRateWindow();
                    }
                };
            }
            else if (FensaTra.Singleton<GameManager>.Instance.levelData.popRate)
            {
                this.PopRateWindow();
            }
            else
            {
                FensaTra.Singleton<UIManager>.Instance.EnableUITouch();
            }
        }

        private void OnShareBtnClick()
        {
            FensaTra.Singleton<DCManager>.Instance.HitShareBtn();
            FensaTra.Singleton<ShareManager>.Instance.SystemShareImage();
        }

        /// <summary>
        /// Records which small star just finished; a big star follows only if that star's condition
        /// passed. The bound check keeps indexes above 3 out of the three-entry array.
        /// </summary>
        private void OnSmallStarComplete(int starIndex)
        {
            this._result.curSmallStarIndex = starIndex;
            if ((starIndex <= 3) && this._result.conditionResult[starIndex - 1])
            {
                this.AddBigStar();
            }
        }

        public override void Open()
        {
            base.Open();
            // Touch is blocked for the whole reveal, until OnResultComplete or the next screen
            // turns it back on.
            FensaTra.Singleton<UIManager>.Instance.DisableUITouch();
            // Before the animator is initialized, UpdateUI is left to OnInitComplete.
            if (this._animator.isInitialized)
            {
                this.UpdateUI();
            }
            FensaTra.Singleton<SoundManager>.Instance.PlaySound(SoundType.Victory);
        }

        private void PlayStarSound(int starIndex)
        {
            // Only star numbers 1 to 3 play a sound; any other value plays nothing.
            switch (starIndex)
            {
                case 1:
                    FensaTra.Singleton<SoundManager>.Instance.PlaySound(SoundType.Star1);
                    break;

                case 2:
                    FensaTra.Singleton<SoundManager>.Instance.PlaySound(SoundType.Star2);
                    break;

                case 3:
                    FensaTra.Singleton<SoundManager>.Instance.PlaySound(SoundType.Star3);
                    break;
            }
        }

        private void PopRateWindow()
        {
            OkWindow popWin = FensaTra.Singleton<UIManager>.Instance.PopWindow(UIWindow.Rate) as OkWindow;
            popWin.okBtnOnClick = delegate {
                Application.OpenURL(string.Empty);
                popWin.Close();
            };
            // Each popup button closes the popup itself.
            popWin.cancelBtnOnClick = delegate {
                popWin.Close();
            };
        }

        private void SetShareOpen(bool open)
        {
            this._animator.SetBool(ANIM_KEY_SHARE_OPEN, open);
        }

        private void SetSmallStar(int starIndex)
        {
            this._animator.SetBool(ANIM_KEY_SMALL_STAR_PREFIX + starIndex, true);
        }

        /// <summary>
        /// Each channel button shares through its own channel only while the share panel is open;
        /// otherwise it falls back to OnShareBtnClick.
        /// </summary>
        private void SystemShareBtnClick()
        {
            if (this.GetShareOpen())
            {
                FensaTra.Singleton<DCManager>.Instance.HitShareBtn();
                FensaTra.Singleton<ShareManager>.Instance.SystemShareImage();
            }
            else
            {
                this.OnShareBtnClick();
            }
        }

        /// <summary>
        /// The label shows current/next, and the bar fill is the same ratio, e.g. 8/10 fills 0.8.
        /// The animated fill tweens over half a second; UpdateUI passes false so the starting value
        /// is set at once.
        /// </summary>
        private void UpdateStarProgress(bool animation = true)
        {
            this.StarNumText.text = this._result.coatCurStar + "/" + this._result.coatNextStar;
            float fill = ((float) this._result.coatCurStar) / this._result.coatNextStar;
            if (animation)
            {
                this.StarProgress.DOFillAmount(fill, 0.5f);
            }
            else
            {
                this.StarProgress.fillAmount = fill;
            }
        }

        private void Update()
        {
        }

        private void UpdateUI()
        {
            LevelData levelData = FensaTra.Singleton<GameManager>.Instance.levelData;
            // Without level data nothing is set up, and the previous WinResult stays in place.
            if (levelData != null)
            {
                int score = (int) levelData.CalculateScore();
                this._result = new WinResult();
                this._result.totalStar = score;
                // Condition 1 counts as passed whenever this screen shows; conditions 2 and 3 come
                // from the level's own checks.
                this._result.conditionResult = new bool[] { true, levelData.Condition2Success(), levelData.Condition3Success() };
                // Used in rich-text color tags: the player's own value gets failColor when its
                // condition failed, and the advised values always get normalColor.
                string failColor = "#EB4540FF";
                string normalColor = "#382D59FF";
                this.ConditionText1.text = this._localization.Translate("game_win_ui_condition_1");
                this.ConditionText2.text = this._localization.Translate("game_win_ui_condition_2", new string[] { "num1", "num2" }, new string[] { "<color=" + (this._result.conditionResult[1] ? normalColor : failColor) + ">" + levelData.collectionNum + "</color>", "<color=" + normalColor + ">" + levelData.advisedCollectionNum + "</color>" });
                // Clear time is rounded up to whole seconds before it is formatted.
                this.ConditionText3.text = this._localization.Translate("game_win_ui_condition_3", new string[] { "time1", "time2" }, new string[] { "<color=" + (this._result.conditionResult[2] ? normalColor : failColor) + ">" + CommonFunc.TransSecondToString(Mathf.CeilToInt(levelData.clearTime), false) + "</color>", "<color=" + normalColor + ">" + CommonFunc.TransSecondToString(levelData.advisedClearTime, false) + "</color>" });
                int starOnStart = levelData.starOnStart;
                int nextCoatStarOnStart = levelData.nextCoatStarOnStart;
                int allStar = FensaTra.Singleton<GameManager>.Instance.playerData.AllStar();
                // The bar can rise at most to the next coat threshold and never past the player's
                // current star total. Example: start 8, next 10, total 11 gives target 10, so only
                // the first two big stars move the bar.
                this._result.coatTargetStar = Math.Min(allStar, nextCoatStarOnStart);
                this._result.coatCurStar = starOnStart;
                this._result.coatNextStar = nextCoatStarOnStart;
                this.UpdateStarProgress(false);
                // Chapter achievements are only reported on a level's first clear, and only the
                // first matching branch reports; for chapter 1, the first-in-chapter check is
                // tested before last-in-chapter.
                if (!levelData.hasPassedBefore)
                {
                    if ((levelData.chapter == 1) && levelData.isFirstInChapter)
                    {
                        HEGameKit.ReportAchievement(Const.RightLearning, 100.0, true);
                    }
                    else if ((levelData.chapter == 1) && levelData.isLastInChapter)
                    {
                        HEGameKit.ReportAchievement(Const.FinishChapter1, 100.0, true);
                    }
                    else if ((levelData.chapter == 2) && levelData.isLastInChapter)
                    {
                        HEGameKit.ReportAchievement(Const.FinishChapter2, 100.0, true);
                    }
                    else if ((levelData.chapter == 3) && levelData.isLastInChapter)
                    {
                        HEGameKit.ReportAchievement(Const.FinishChapter3, 100.0, true);
                    }
                    else if ((levelData.chapter == 4) && levelData.isLastInChapter)
                    {
                        HEGameKit.ReportAchievement(Const.FinishChapter4, 100.0, true);
                    }
                }
                // The analytics call gets the clear time truncated to whole seconds, the collected
                // count, the score and the lives lost (totalLife - curLife).
                FensaTra.Singleton<DCManager>.Instance.LevelClear(levelData.name, (int) levelData.clearTime, levelData.collectionNum, score, levelData.totalLife - levelData.curLife);
            }
        }

        private void WeChatShareBtnClick()
        {
            if (this.GetShareOpen())
            {
                FensaTra.Singleton<DCManager>.Instance.HitShareBtn();
                FensaTra.Singleton<ShareManager>.Instance.WXShareImage();
            }
            else
            {
                this.OnShareBtnClick();
            }
        }

        private void WeiboShareBtnClick()
        {
            if (this.GetShareOpen())
            {
                FensaTra.Singleton<DCManager>.Instance.HitShareBtn();
                FensaTra.Singleton<ShareManager>.Instance.WeiboShareImage();
            }
            else
            {
                this.OnShareBtnClick();
            }
        }

        private delegate void CloseCompleteCallback();

        /// <summary>
        /// Reveal state for one win. curBigStarNum is the number of the next Star bool to set.
        /// curSmallStarIndex is the last small star whose clip finished. conditionResult holds
        /// conditions 1 to 3 at indexes 0 to 2. The coat fields drive the star bar.
        /// </summary>
        private class WinResult
        {
            public int curBigStarNum = 1;
            public int curSmallStarIndex = 1;
            public int totalStar = 1;
            public bool[] conditionResult;
            public int coatCurStar;
            public int coatTargetStar;
            public int coatNextStar;
        }
    }
}
