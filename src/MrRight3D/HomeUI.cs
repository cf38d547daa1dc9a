/*
 * Home menu screen. Buttons that leave it block touch, set the NextPanel animator bool and store
 * the action to take next. The HomeOut clip then runs that action through OnBeforeOutComplete and
 * closes the screen through OnOutComplete. A promotion button stays hidden until the promotion
 * config request reports success. Opening also opens the snow overlay and holds the default
 * background, and Close releases both.
 */
namespace MrRight3D
{
    using DG.Tweening;
    using FensaTra;
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.Extensions;
    using UnityEngine.UI;

    public class HomeUI : UIBase
    {
        public Button levelBtn;
        public Button settingBtn;
        public Button heBtn;
        public Button rankBtn;
        public Button promotionBtn;
        private Animator _animator;
        private Texture2D _promotionTexture;
        private string _promotionLink;
        /// <summary>
        /// The action for the next screen; Open resets it so an action from an earlier visit cannot
        /// run.
        /// </summary>
        private OnBeforeOutCompleteCall _callback;

        private void Awake()
        {
            this._animator = base.GetComponent<Animator>();
            // HomeOut has two hooks: one runs the stored action and the other closes this screen.
            this._animator.AddCompleteEvent("HomeIn", "OnInComplete", 0).AddCompleteEvent("HomeOut", "OnOutComplete", 0).AddCompleteEvent("HomeOut", "OnBeforeOutComplete", -5);
            // Each button is optional; unassigned ones are just not wired.
            if (this.levelBtn)
            {
                this.levelBtn.onClick.AddListener(new UnityAction(this.OnEnterBtn));
            }
            if (this.settingBtn)
            {
                this.settingBtn.onClick.AddListener(new UnityAction(this.OnSettingBtn));
            }
            if (this.heBtn)
            {
                this.heBtn.onClick.AddListener(new UnityAction(this.OnHeBtn));
            }
            if (this.rankBtn)
            {
                this.rankBtn.onClick.AddListener(new UnityAction(this.OnAchieveBtn));
            }
            if (this.promotionBtn)
            {
                this.promotionBtn.onClick.AddListener(new UnityAction(this.OnPromotionBtn));
                this.promotionBtn.gameObject.SetActive(false);
            }
            // The button is shown only when the result is "success" and the button is still
            // assigned; the texture and link are kept for OnPromotionBtn.
            FensaTra.Singleton<PromotionManager>.Instance.GetAppConfig(delegate (string result, string bundleId, string linkUrl, Texture2D texture)
            {
                if (result == "success" && this.promotionBtn)
                {
                    this._promotionTexture = texture;
                    this._promotionLink = linkUrl;
                    this.promotionBtn.gameObject.SetActive(true);
                }
            });
        }

        private void OnAchieveBtn()
        {
            HEGameKit.ShowAchievements();
        }

        private void OnBeforeOutComplete()
        {
            if (this._callback != null)
            {
                this._callback();
            }
        }

        private void OnEnterBtn()
        {
            // The exit starts right away, and the level picker opens later from
            // OnBeforeOutComplete when HomeOut fires.
            FensaTra.Singleton<UIManager>.Instance.DisableUITouch();
            this.UpdateOutValue();
            this._callback = new OnBeforeOutCompleteCall(this.OnOpenSelectLevel);
        }

        private void OnHeBtn()
        {
            FensaTra.Singleton<DCManager>.Instance.HitBeltedorMini();
            Application.OpenURL("https://play.google.com/store/apps/developer?id=Happy+Elements+Mini");
        }

        private void OnInComplete()
        {
            FensaTra.Singleton<UIManager>.Instance.EnableUITouch();
        }

        private void OnOpenSelectLevel()
        {
            FensaTra.Singleton<UIManager>.Instance.Open<SelectLevelUI>();
        }

        private void OnOutComplete()
        {
            this.Close();
        }

        private void OnPromotionBtn()
        {
            OkWindow window = FensaTra.Singleton<UIManager>.Instance.PopWindow(UIWindow.Promotion) as OkWindow;
            window.okBtnOnClick = delegate {
                FensaTra.Singleton<UIManager>.Instance.EnableUITouch();
                Application.OpenURL(this._promotionLink);
            };
            window.cancelBtnOnClick = delegate {
                FensaTra.Singleton<UIManager>.Instance.EnableUITouch();
                window.Close();
            };
            // The promotion image becomes the OK button's sprite, using the whole texture with a
            // centered pivot.
            window.okBtn.GetComponent<Image>().sprite = Sprite.Create(this._promotionTexture, new Rect(0f, 0f, this._promotionTexture.width, this._promotionTexture.height), new Vector2(0.5f, 0.5f));
            FensaTra.Singleton<UIManager>.Instance.DisableUITouch();
            // Hidden after one use; in this class only the config callback in Awake shows it.
            this.promotionBtn.gameObject.SetActive(false);
        }

        private void OnSettingBtn()
        {
            FensaTra.Singleton<UIManager>.Instance.DisableUITouch();
            this.UpdateOutValue();
            this._callback = delegate {
                FensaTra.Singleton<DCManager>.Instance.HitSettingsBtn();
                FensaTra.Singleton<UIManager>.Instance.Open<SettingUI>();
            };
        }

        private void OnTestBtn()
        {
        }

        public override void Open()
        {
            base.Open();
            FensaTra.Singleton<UIManager>.Instance.Open<SnowUI>();
            this._callback = null;
            // Touch stays blocked until the HomeIn clip ends and OnInComplete turns it back on.
            FensaTra.Singleton<UIManager>.Instance.DisableUITouch();
            FensaTra.Singleton<UIManager>.Instance.RemainDefaultBackground(BackType.Default);
        }

        public override void Close()
        {
            // Undoes what Open set up: closes the snow overlay and releases the default
            // background.
            base.Close();
            FensaTra.Singleton<UIManager>.Instance.Close<SnowUI>();
            FensaTra.Singleton<UIManager>.Instance.ReleaseUseDefaultBackground();
        }

        private void UpdateOutValue()
        {
            this._animator.SetBool("NextPanel", true);
        }

        private delegate void OnBeforeOutCompleteCall();
    }
}
