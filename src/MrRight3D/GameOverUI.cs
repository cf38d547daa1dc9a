/*
 * Runs the game-over screen. Open picks an over type from the checkpoint and the remaining lives,
 * and the animator's OverType parameter selects one of four in and out animation variants. Each
 * leaving action stores a follow-up in _beforeCallback, either restarting the level or opening
 * level selection, and sets the Out flag. The out animation's events then run that callback and
 * close the screen. Reviving spends a life and reports achievements, and a finished ad video or a
 * remove-ads purchase also leads to a restart. When the animator is not yet initialized at Open,
 * the over type waits for OnInitComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using FensaTra;
using UnityEngine.Extensions;
using UnityEngine.Advertisements;

namespace MrRight3D
{
    public class GameOverUI : UIBase
    {
        delegate void OnBeforeCompleteCall();

        [Header("Text")]
        public Text heartTxt = null;
        public Text reviveTxt = null;
        [Header("Button")]
        public Button restartBtn = null;
        public Button reviveBtn = null;
        public Button levelSelectBtn = null;
        public Button shopBtn = null;
        public Button movieBtn = null;
        public Button offAdBtn = null;
        [Header("Heart")]
        public GameObject unlimitObj = null;
        public GameObject limitObj = null;

        /// <summary>
        /// Pending over type. It is 1 for a checkpoint with lives left, 2 for a checkpoint with no
        /// lives, and 3 for no checkpoint; 4 replaces 2 when no video ad is ready, and 0 means
        /// nothing is pending.
        /// </summary>
        int _overType = 0;
        Animator _animator = null;

        OnBeforeCompleteCall _beforeCallback = null;
        OkWindow _paymentWindow;

        void Awake()
        {
            _animator = GetComponent<Animator>();
            // Every in variant re-enables touch and every out variant closes the screen; each out
            // variant also fires OnBeforeOutComplete, which runs the stored follow-up.
            _animator.AddCompleteEvent(new string[] { "GameOverIn1", "GameOverIn2", "GameOverIn3", "GameOverIn4" }, "OnInComplete")
                .AddCompleteEvent(new string[] { "GameOverOut1", "GameOverOut2", "GameOverOut3", "GameOverOut4" }, "OnOutComplete")
                .AddCompleteEvent("GameOverOut1", "OnBeforeOutComplete",-5)
                .AddCompleteEvent("GameOverOut2", "OnBeforeOutComplete", -5)
                .AddCompleteEvent("GameOverOut3", "OnBeforeOutComplete", -5)
                .AddCompleteEvent("GameOverOut4", "OnBeforeOutComplete", -5)
                .OnInitializeComplete(OnInitComplete);
            restartBtn.onClick.AddListener(OnRestartBtn);
            reviveBtn.onClick.AddListener(OnReviveBtn);
            levelSelectBtn.onClick.AddListener(OnMapSelectBtn);
            shopBtn.onClick.AddListener(OnShopBtn);
            movieBtn.onClick.AddListener(OnMovieBtn);
            offAdBtn.onClick.AddListener(OnRemoveAdBtn);
        }

        void OnInComplete()
        {
            UIManager.Instance.EnableUITouch();
        }

        void OnOutComplete()
        {
            Close();
        }

        void OnBeforeOutComplete()
        {
            if (_beforeCallback != null)
            {
                _beforeCallback();
            }
        }

        void OnRestartLevel()
        {
            // Restarts from the checkpoint when one exists, otherwise reloads the whole level.
            if (GameManager.Instance.levelData.checkPointExist)
            {
                GameManager.Instance.ResetCurrentLevelToCheckPoint();
            }
            else
            {
                GameManager.Instance.LoadCurrentLevel();
            }
        }

        void OnOpenLevelSelect()
        {
            SelectLevelUI ui = UIManager.Instance.FindUI<SelectLevelUI>();
            ui.UseLevelChapter(GameManager.Instance.curLvIndex);
            UIManager.Instance.Open<SelectLevelUI>();
        }

        void OnRestartBtn()
        {
            UIManager.Instance.DisableUITouch();
            GameManager.Instance.ClearCheckPoint();
            // Clears the checkpoint first; when the out animation fires, OnRestartLevel picks its
            // branch from checkPointExist.
            UpdateOutValue();
            _beforeCallback = OnRestartLevel;
        }

        void OnReviveBtn()
        {
            UIManager.Instance.DisableUITouch();

            GameManager.Instance.levelData.ReduceLife(1);
            // The HeartReduce flag drives the heart animation, and the text shows the reduced
            // count.
            UpdateHeartReduceValue();
            heartTxt.text = GameManager.Instance.levelData.curLife + "/" + GameManager.Instance.levelData.totalLife;
            _beforeCallback = OnRestartLevel;

            GameManager.Instance.playerData.Revive();
            long reviveCount = GameManager.Instance.playerData.ReviveTime;

            // The exact counts 1, 20 and 50 each report their achievement as complete.
            if (reviveCount == 1)
            {
                HEGameKit.ReportAchievement(Const.NotRight, 100);
            }
            else
                if (reviveCount == 20)
            {
                HEGameKit.ReportAchievement(Const.NeverQuit, 100);
            }
            else
                if (reviveCount == 50)
            {
                HEGameKit.ReportAchievement(Const.TrueMrRight, 100);
            }
            // Below each threshold, progress is reported as a percentage. For example, 5 revives
            // give 25% toward NeverQuit and 10% toward TrueMrRight.
            if (reviveCount < 20)
            {
                float percent = 100f * reviveCount / 20;
                
                HEGameKit.ReportAchievement(Const.NeverQuit, percent, percent >= 100);
            }
            if (reviveCount < 50)
            {
                float percent = 100f * reviveCount / 50;

                HEGameKit.ReportAchievement(Const.TrueMrRight, percent, percent >= 100);

            }

        }

        void OnMapSelectBtn()
        {
            UIManager.Instance.DisableUITouch();
            UpdateOutValue();
            _beforeCallback = OnOpenLevelSelect;
        }

        void OnShopBtn()
        {

            PopPaymentWindow();
        }

        void OnMovieBtn()
        {

            // The ad result arrives later through HandleShowResult, so touch is re-enabled
            // straight away.
            AdManager.Instance.ShowAdVideo(new ShowOptions()
            {
                resultCallback = this.HandleShowResult
            });
            UIManager.Instance.EnableUITouch();
        }

        void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                // Only a finished video leads to a restart; a skipped or failed video leaves the
                // screen as it is.
                case ShowResult.Finished:
                    UIManager.Instance.DisableUITouch();
                    UpdateOutValue();
                    _beforeCallback = OnRestartLevel;
                    break;
                case ShowResult.Skipped:
                    break;
                case ShowResult.Failed:
                    break;
            }
        }

        void OnRemoveAdBtn()
        {

            PopPaymentWindow();
        }
        void PopPaymentWindow()
        {
            // The shop and remove-ads buttons share this window, and its OK button requests the
            // remove-ads purchase.
            _paymentWindow = UIManager.Instance.PopWindow(UIWindow.Payment) as OkWindow;
            _paymentWindow.okBtnOnClick=new OkWindow.OkWindowCallBack(OnConfirmPayment);
        }
        void OnConfirmPayment()
        {
            PaymentManager.Instance.RequestPayment(Const.RemoveAdsPurchaseKey, OnPaymentComplete);
        }
        void OnPaymentComplete(string identifier, string message)
        {
            // On success the window closes, the purchase is recorded, all lives are refilled and
            // the level restarts.
            if (message == "Success")
            {
                _paymentWindow.Close();
                UIManager.Instance.DisableUITouch();
                GameManager.Instance.playerData.isPurchased = true;
                GameManager.Instance.levelData.RecoverAllLife();
                UpdateOutValue();
                _beforeCallback = OnRestartLevel;
            }
        }

        void OnInitComplete()
        {
            // Applies an over type that Open stored before the animator was initialized.
            if (_overType > 0)
            {
                UpdateOverTypeValue(_overType);
                _overType = 0;
            }
        }

        public override void Open()
        {
            base.Open();

            UIManager.Instance.DisableUITouch();
            _beforeCallback = null;
            _overType = 0;
            int curLife = GameManager.Instance.levelData.curLife;

            // Chooses the unlimited-heart or counted-heart display.
            if (GameManager.Instance.levelData.totalLife == Const.UnlimitHeart)
            {
                unlimitObj.SetActive(true);
                limitObj.SetActive(false);
            }
            else
            {
                unlimitObj.SetActive(false);
                limitObj.SetActive(true);
            }

            heartTxt.text = curLife + "/" + GameManager.Instance.levelData.totalLife;
            // A missing checkpoint gives type 3; otherwise no lives left gives 2 and any lives
            // left give 1.
            if (GameManager.Instance.levelData.checkPoint == null)
            {
                _overType = 3;
            }
            else
            {
                if (curLife == 0)
                {
                    _overType = 2;
                }
                else
                {
                    _overType = 1;
                }
            }

            // Applies the type now when possible; otherwise it stays in _overType for
            // OnInitComplete.
            if (_animator.isInitialized)
            {
                UpdateOverTypeValue(_overType);
                _overType = 0;
            }
        }
        void UpdateOverTypeValue(int value)
        {
            if (2 == value)
            {
                // With no video ad ready, type 4 replaces the video-offer variant.
                if (AdManager.Instance.IsVideoReady())
                {
                    DCManager.Instance.ShowVideoAdsBtn();
                }
                else
                {
                    value = 4;
                }
            }

            _animator.SetInteger("OverType", value);
        }

        void UpdateOutValue()
        {
            _animator.SetBool("Out", true);
        }
        void UpdateHeartReduceValue()
        {
            _animator.SetBool("HeartReduce", true);
        }
    }
}
