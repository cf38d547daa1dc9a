/*
 * Runs the in-level overlay: a tap-to-start wait panel, a top bar with collection count, hearts
 * and elapsed time, a pause panel, a one-shot slow-motion clock button, a left-direction flag and
 * a "+1" pop-up. Open loads the display from the GameManager's level data and shows the wait
 * panel. Tapping the panel plays its "Out" animation, and when that completes the game is set to
 * STARTED and the level timer starts. Update polls level data every frame. Each pause-panel button
 * plays the same exit animation and stores a deferred action in _pauseEndCallback, which runs when
 * "Pause2Out" completes.
 */
namespace MrRight3D
{
    using DG.Tweening;
    using FensaTra;
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class InGameUI : UIBase
    {
        public Text collectionTxt;
        private GameObject _clockBtnContainer;
        private AnimatorHelper _leftAnimatorHelper;
        /// <summary>
        /// Last collection total shown, counting saved plus unsaved pickups. Update compares it
        /// with the live total to detect a change and decide on the +1 pop-up.
        /// </summary>
        private int _lastCollectNum;
        /// <summary>
        /// Last heart count shown, so the heart widgets are rebuilt only when the life count
        /// changes.
        /// </summary>
        private int _lastHeartNum;
        private AnimatorHelper _pauseAnimatorHelper;
        /// <summary>
        /// Deferred action chosen by the last pause-panel button pressed, run by
        /// OnPauseOutComplete. OnPauseBtn clears it so an action from an earlier pause cannot run
        /// again.
        /// </summary>
        private OnCompleteCall _pauseEndCallback;
        [Header("Clock Button")]
        public Button clockBtn;
        public Image clockBtnMask;
        /// <summary>
        /// Last value given to the left flag's animator, so SetLeftFlag acts only on a change. Open
        /// resets it to false while the flag object is hidden, which keeps the two in step.
        /// </summary>
        private bool _leftFlagResult;
        private Localizatron _localization;
        private AnimatorHelper _roseAnimatorHelper;
        private RectTransform _transform;
        private AnimatorHelper _waitAnimatorHelper;
        public Button levelBtn;
        public Button levelResume;
        public Button levelRestart;
        public GameObject limitHeart;
        [Header("Left Flag")]
        public RectTransform leftFlag;
        public Text nameTxt;
        public Button pauseBtn;
        [Header("PausePanel")]
        public RectTransform pausePanel;
        public Text heartTxt;
        public Text timeTxt;
        [Header("Rose+1")]
        public RectTransform roseAdd;
        /// <summary>
        /// Chance of an interstitial when the wait panel finishes appearing, compared with a
        /// uniform roll in [0,1]; 0.3 gives about a 30% chance. It is spent after one check and
        /// also cleared on Close.
        /// </summary>
        private float _staticAdPercent;
        public Text targetRoseTxt;
        public Text targetTimeTxt;
        [Header("TopBar")]
        public CanvasGroup topBar;
        [Header("TouchReceiver")]
        public RectTransform touchReceiver;
        public GameObject unlimitHeart;
        [Header("WaitPanel")]
        public RectTransform waitPanel;
        public float staticAdPercent
        {
            get
            {
                return this._staticAdPercent;
            }
            set
            {
                this._staticAdPercent = value;
            }
        }

        /// <summary>
        /// Caches the animator helpers and hooks their completion events. OnWaitOutComplete is what
        /// starts play, so the "LevelStartOut" registration is needed for a level to begin at all.
        /// </summary>
        private void Awake()
        {
            this._localization = HESingleton<Localizatron>.Instance;
            this._transform = base.GetComponent<RectTransform>();
            this._waitAnimatorHelper = this.waitPanel.GetComponent<AnimatorHelper>();
            this._waitAnimatorHelper.AddCompleteEvent("LevelStartIn", new AnimatorHelper.OnEventCall(this.OnWaitInComplete));
            this._waitAnimatorHelper.AddCompleteEvent("LevelStartOut", new AnimatorHelper.OnEventCall(this.OnWaitOutComplete));
            this._pauseAnimatorHelper = this.pausePanel.GetComponent<AnimatorHelper>();
            this._pauseAnimatorHelper.AddCompleteEvent("Pause2In", new AnimatorHelper.OnEventCall(this.OnPauseInComplete));
            this._pauseAnimatorHelper.AddCompleteEvent("Pause2Out", new AnimatorHelper.OnEventCall(this.OnPauseOutComplete));
            this._roseAnimatorHelper = this.roseAdd.GetComponent<AnimatorHelper>();
            this._leftAnimatorHelper = this.leftFlag.GetComponent<AnimatorHelper>();
            this._leftAnimatorHelper.AddCompleteEvent("Left_out", new AnimatorHelper.OnEventCall(this.OnLeftOutComplete));
            // The clock button's parent is toggled while paused, leaving the button's own active
            // state, set by ShowClockBtn and HideClockBtn, untouched.
            this._clockBtnContainer = this.clockBtn.transform.parent.gameObject;
            // These three use PointerDown triggers rather than onClick, so they react as soon as
            // the press starts instead of on release.
            CommonFunc.AddEventCallToGameObject(this.touchReceiver.gameObject, EventTriggerType.PointerDown, new UnityAction<BaseEventData>(eventData => this.OnTouchScreen()));
            CommonFunc.AddEventCallToGameObject(this.waitPanel.gameObject, EventTriggerType.PointerDown, new UnityAction<BaseEventData>(eventData => this.OnWaitPanelTapped()));
            CommonFunc.AddEventCallToGameObject(this.pauseBtn.gameObject, EventTriggerType.PointerDown, new UnityAction<BaseEventData>(eventData => this.OnPauseBtn()));
            this.levelBtn.onClick.AddListener(new UnityAction(this.OnMapSelectBtn));
            this.levelResume.onClick.AddListener(new UnityAction(this.OnResumeBtn));
            this.levelRestart.onClick.AddListener(new UnityAction(this.OnRestartBtn));
            this.clockBtn.onClick.AddListener(new UnityAction(this.OnClockBtn));
        }

        public override void Close()
        {
            base.Close();
            // Dropping the ad chance here keeps a value set for one session from carrying over to
            // the next opening.
            this._staticAdPercent = 0f;
        }

        /// <summary>
        /// Marks the clock button as used by swapping its child images. The button needs children
        /// named "disable" and "enable".
        /// </summary>
        public void DisableClockBtn()
        {
            this.clockBtn.interactable = false;
            this.clockBtn.gameObject.transform.FindChild("disable").gameObject.SetActive(true);
            this.clockBtn.gameObject.transform.FindChild("enable").gameObject.SetActive(false);
        }

        /// <summary>
        /// Maps a back action onto the current state. At tap-to-start it plays the wait panel's
        /// exit, the same as tapping it; while paused it resumes; while playing it pauses. Any
        /// other state is ignored.
        /// </summary>
        public void DoBack()
        {
            if (Singleton<GameManager>.Instance.IsGameStatus(GameStatusType.TAP_FOR_START))
            {
                if (this._waitAnimatorHelper != null)
                {
                    this._waitAnimatorHelper.SetBool("Out", true);
                }
            }
            else if (Singleton<GameManager>.Instance.IsGameStatus(GameStatusType.PAUSE))
            {
                this.OnResumeBtn();
            }
            else if (Singleton<GameManager>.Instance.IsGameStatus(GameStatusType.STARTED))
            {
                this.OnPauseBtn();
            }
        }

        public void EnableClockBtn()
        {
            this.clockBtn.interactable = true;
            this.clockBtn.gameObject.transform.FindChild("disable").gameObject.SetActive(false);
            this.clockBtn.gameObject.transform.FindChild("enable").gameObject.SetActive(true);
        }

        public void HideClockBtn()
        {
            this.clockBtn.gameObject.SetActive(false);
        }

        public override void Open()
        {
            base.Open();
            // Touch stays blocked until the wait panel's in-animation completes and
            // OnWaitInComplete enables it again.
            Singleton<UIManager>.Instance.DisableUITouch();
            this.topBar.gameObject.SetActive(true);
            this.pausePanel.gameObject.SetActive(false);
            this.waitPanel.gameObject.SetActive(true);
            this.leftFlag.gameObject.SetActive(false);
            this._clockBtnContainer.SetActive(true);
            this.topBar.blocksRaycasts = true;
            int curLvIndex = Singleton<GameManager>.Instance.curLvIndex;
            // The level index is zero-based and split into a 1-based chapter and a 1-based level
            // within the chapter. For example, with 10 levels per chapter, index 25 gives chapter
            // 3, level 6.
            int chapterId = Mathf.FloorToInt(((float) curLvIndex) / Const.LevelPerChapter) + 1;
            int levelInChapter = (curLvIndex % Const.LevelPerChapter) + 1;
            this.nameTxt.text = this._localization.Translate("game_wait_ui_level", new string[] { "num1", "num2" }, new string[] { chapterId.ToString(), levelInChapter.ToString() });
            LevelData levelData = Singleton<GameManager>.Instance.levelData;
            // Uses the same sum as Update, so the first Update sees no change and plays no +1
            // pop-up.
            this._lastCollectNum = levelData.unSavedCollectionNum + levelData.collectionNum;
            this._lastHeartNum = levelData.curLife;
            this.collectionTxt.text = this._lastCollectNum + "/" + levelData.advisedCollectionNum;
            // Const.UnlimitHeart is a sentinel life value that shows the unlimited icon in place
            // of a number.
            if (this._lastHeartNum == Const.UnlimitHeart)
            {
                this.unlimitHeart.SetActive(true);
                this.limitHeart.SetActive(false);
            }
            else
            {
                this.unlimitHeart.SetActive(false);
                this.limitHeart.SetActive(true);
                this.heartTxt.text = this._lastHeartNum.ToString();
            }
            this.targetRoseTxt.text = levelData.advisedCollectionNum.ToString();
            this.targetTimeTxt.text = CommonFunc.TransSecondToString(levelData.advisedClearTime, false);
            this._leftFlagResult = false;
            CoatData data = Singleton<CharacterManager>.Instance.CoatDataByCharacterId(Singleton<GameManager>.Instance.playerData.characterId);
            // With no coat data, the clock button is left as it was. When the coat has bullet
            // time, EnableClockBtn also undoes a DisableClockBtn left over from the previous
            // level.
            if (data != null)
            {
                if (data.bulletTime)
                {
                    this.ShowClockBtn();
                    this.EnableClockBtn();
                }
                else
                {
                    this.HideClockBtn();
                }
            }
        }

        /// <summary>
        /// The mask drains in two linear steps that together last clockToSlow seconds. Worked
        /// through, it first goes from 1 to 1 - (0.35 / 0.7) = 0.5 over 0.35 s, and then bullet
        /// time ends. It then goes from 0.5 to 0 over a further 0.35 s, and the button is disabled
        /// for the rest of the level until Open enables it again.
        /// </summary>
        private void OnClockBtn()
        {
            float clockToSlow = 0.7f;
            float extraRealTime = 0.35f;
            Singleton<GameManager>.Instance.EnterBulletTime();
            this.clockBtnMask.fillAmount = 1f;
            this.clockBtn.interactable = false;
            DOTween.Sequence()
                .Append(this.clockBtnMask.DOFillAmount(1f - ((clockToSlow - extraRealTime) / clockToSlow), clockToSlow - extraRealTime).SetEase(Ease.Linear))
                .AppendCallback(new TweenCallback(() => Singleton<GameManager>.Instance.ExitBulletTime(null)))
                .Append(this.clockBtnMask.DOFillAmount(0f, extraRealTime).SetEase(Ease.Linear))
                .AppendCallback(new TweenCallback(this.DisableClockBtn));
        }

        public void OnLeftOutComplete()
        {
            // Unity's object truth test skips the work if the flag has been destroyed before its
            // exit animation ends.
            if (this.leftFlag)
            {
                this.leftFlag.gameObject.SetActive(false);
            }
        }

        private void OnMapSelectBtn()
        {
            Singleton<UIManager>.Instance.DisableUITouch();
            this._pauseAnimatorHelper.SetBool("Out", true);
            // Runs after the pause panel has left. UseLevelChapter must come before Open, because
            // Open builds the pages and reads the forced chapter index set there.
            this._pauseEndCallback = delegate {
                this.Close();
                SelectLevelUI ui = Singleton<UIManager>.Instance.FindUI<SelectLevelUI>();
                ui.UseLevelChapter(Singleton<GameManager>.Instance.curLvIndex);
                Singleton<UIManager>.Instance.Open<SelectLevelUI>();
            };
        }

        private void OnPauseBtn()
        {
            Singleton<UIManager>.Instance.DisableUITouch();
            // The top bar stops taking raycasts, so the pause button cannot be pressed again while
            // paused. Touch returns when "Pause2In" completes.
            this.topBar.blocksRaycasts = false;
            Singleton<GameManager>.Instance.PauseGame();
            this.pausePanel.gameObject.SetActive(true);
            this._clockBtnContainer.SetActive(false);
            this._pauseEndCallback = null;
        }

        public void OnPauseInComplete()
        {
            Singleton<UIManager>.Instance.EnableUITouch();
        }

        public void OnPauseOutComplete()
        {
            // Runs whichever action the last Resume, Restart or Map button stored; with none
            // stored, the exit does nothing more.
            if (this._pauseEndCallback != null)
            {
                this._pauseEndCallback();
            }
        }

        private void OnResumeBtn()
        {
            Singleton<UIManager>.Instance.DisableUITouch();
            this._pauseAnimatorHelper.SetBool("Out", true);
            // Undoes OnPauseBtn step by step: it hides the panel, restores the clock container and
            // top-bar raycasts, and resumes the game.
            this._pauseEndCallback = delegate {
                this.pausePanel.gameObject.SetActive(false);
                this._clockBtnContainer.SetActive(true);
                Singleton<UIManager>.Instance.EnableUITouch();
                Singleton<GameManager>.Instance.ResumeGame();
                this.topBar.blocksRaycasts = true;
            };
        }

        private void OnRestartBtn()
        {
            Singleton<UIManager>.Instance.DisableUITouch();
            this._pauseAnimatorHelper.SetBool("Out", true);
            // Closes this overlay and reloads the same level once the pause panel has left.
            this._pauseEndCallback = delegate {
                Singleton<UIManager>.Instance.DisableUITouch();
                this.Close();
                Singleton<GameManager>.Instance.LoadCurrentLevel();
            };
        }

        internal void OnTouchScreen()
        {
            Singleton<GameManager>.Instance.OnTouchScreen();
        }

        public void OnWaitInComplete()
        {
            // The ad is never shown to players with a purchase, but the chance is still spent. The
            // ad also needs the roll to pass and an interstitial to be ready.
            if (this._staticAdPercent > 0f)
            {
                if (!Singleton<GameManager>.Instance.playerData.isPurchased)
                {
                    bool rollPassed = this._staticAdPercent > UnityEngine.Random.Range(0f, 1f);
                    if (rollPassed && AdManager.Instance.IsInterstitialReady())
                    {
                        AdManager.Instance.ShowInterstitial();
                    }
                }
                this._staticAdPercent = 0f;
            }
            Singleton<UIManager>.Instance.EnableUITouch();
        }

        /// <summary>
        /// This is where play begins. Switching the status to STARTED is what makes DoBack pause
        /// instead of dismissing the wait panel.
        /// </summary>
        public void OnWaitOutComplete()
        {
            Singleton<UIManager>.Instance.EnableUITouch();
            this.topBar.blocksRaycasts = true;
            this.waitPanel.gameObject.SetActive(false);
            Singleton<GameManager>.Instance.gameStatus = GameStatusType.STARTED;
            Singleton<GameManager>.Instance.levelData.StartTimer();
        }

        internal void OnWaitPanelTapped()
        {
            this._waitAnimatorHelper.SetBool("Out", true);
        }

        private void Update()
        {
            LevelData levelData = Singleton<GameManager>.Instance.levelData;
            if (levelData != null)
            {
                int collectNum = levelData.unSavedCollectionNum + levelData.collectionNum;
                if (collectNum != this._lastCollectNum)
                {
                    // Only a rise of exactly one plays the pop-up, placed at the player's screen
                    // position converted into this canvas's local space. From 4 to 5 it plays;
                    // from 4 to 6, or on a drop, only the text changes.
                    if (collectNum == (this._lastCollectNum + 1))
                    {
                        Vector2 playerScreenPoint = Singleton<GameManager>.Instance.GetPlayerScreenPoint();
                        Vector2 localPoint;
                        RectTransformUtility.ScreenPointToLocalPointInRectangle(this._transform, playerScreenPoint, Singleton<UIManager>.Instance.uiCamera, out localPoint);
                        this.roseAdd.anchoredPosition = localPoint;
                        this._roseAnimatorHelper.SetTrigger("play");
                    }
                    this._lastCollectNum = collectNum;
                    this.collectionTxt.text = this._lastCollectNum + "/" + levelData.advisedCollectionNum;
                }
                if (levelData.curLife != this._lastHeartNum)
                {
                    this._lastHeartNum = levelData.curLife;
                    if (this._lastHeartNum == Const.UnlimitHeart)
                    {
                        this.unlimitHeart.SetActive(true);
                        this.limitHeart.SetActive(false);
                    }
                    else
                    {
                        this.unlimitHeart.SetActive(false);
                        this.limitHeart.SetActive(true);
                        this.heartTxt.text = this._lastHeartNum.ToString();
                    }
                }
                this.timeTxt.text = CommonFunc.TransSecondToString(levelData.clearTime, false);
                // The time turns yellow once it passes the advised time. For example, with 60
                // advised, 60 stays white and 61 turns yellow.
                this.timeTxt.color = (levelData.clearTime > levelData.advisedClearTime) ? Color.yellow : Color.white;
                PlayerController curPlayerCtrl = Singleton<GameManager>.Instance.curPlayerCtrl;
                if (curPlayerCtrl != null)
                {
                    this.SetLeftFlag(curPlayerCtrl.rotateDirection == DirectionType.Left);
                }
            }
        }

        /// <summary>
        /// True shows the flag at once and starts its animation. False only clears the animator
        /// bool, and the object stays visible until "Left_out" completes and OnLeftOutComplete
        /// hides it.
        /// </summary>
        public void SetLeftFlag(bool value)
        {
            if (this._leftFlagResult != value)
            {
                if (value)
                {
                    this.leftFlag.gameObject.SetActive(value);
                }
                if (this._leftAnimatorHelper != null)
                {
                    this._leftAnimatorHelper.SetBool("left", value);
                }
                this._leftFlagResult = value;
            }
        }

        public void ShowClockBtn()
        {
            this.clockBtn.gameObject.SetActive(true);
        }

        private delegate void OnCompleteCall();
    }
}
