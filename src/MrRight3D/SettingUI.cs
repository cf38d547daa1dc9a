using System;
using System.Collections.Generic;
using DG.Tweening;
using FensaTra;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = System.Object;

namespace MrRight3D
{
    public class SettingUI : UIBase
    {
        #region public
        [Header("Buttons")]
        public Button homeBtn;

        public Button iapBtn;
        public Button shareBtn;
        public Toggle soundBtn;
        public Toggle musicBtn;
        public Button movieBtn;
        public Button removeAdsBtn;
        public Button rateBtn;
        [Header("POSITION")]
        public List<Transform> queue;
        [Header("Debug")]
        public Button clearAllBtn;
        public Button deleteAllBtn;
        #endregion

        #region private
        Animator _animator;
        OnBeforeOutCompleteCall _callback;
        OkWindow _paymentWindow;
        public string normalQueue = "1,2,3,4,5,6,7";
        public string androidQueue = "1,2,3,4,5,6,7";
        #endregion

        #region MonoBehaviour
        private void Awake()
        {
            _animator = GetComponent<Animator>();
            _animator.AddCompleteEvent("SettingIn", "OnInComplete")
                .AddCompleteEvent("SettingOut", "OnOutComplete")
                .AddCompleteEvent("SettingOut", "OnBeforeOutComplete", -5);

            homeBtn.onClick.AddListener(OnHomeBtn);
            iapBtn.onClick.AddListener(OnIapBtn);
            shareBtn.onClick.AddListener(OnShareBtn);
            movieBtn.onClick.AddListener(OnMovieBtn);
            removeAdsBtn.onClick.AddListener(OnRemoveAdsBtn);
            rateBtn.onClick.AddListener(OnRateBtn);
            soundBtn.onValueChanged.AddListener(OnSoundBtn);
            musicBtn.onValueChanged.AddListener(OnMusicBtn);
#if UNITY_IOS
            var strArr = normalQueue;
#else
            var strArr = androidQueue;
#endif
            if (strArr != null && !string.Empty.Equals(strArr))
            {
                var btnList = new List<Transform>();
                for (var i = 0; i < queue.Count; ++i)
                {
                    btnList.Add(queue[i].GetChild(0));
                    btnList[btnList.Count - 1].gameObject.SetActive(false);
                }
                var ids = strArr.Split(',');
                int idIndex;
                for (var i = 0; i < ids.Length; ++i)
                {
                    if (int.TryParse(ids[i], out idIndex))
                    {
                        idIndex--;
                        if (idIndex >= 0 && idIndex < queue.Count)
                        {
                            btnList[idIndex].gameObject.SetActive(true);
                            btnList[idIndex].SetParent(queue[i], false);
                        }
                    }
                }
            }
            clearAllBtn.gameObject.SetActive(false);
            deleteAllBtn.gameObject.SetActive(false);
        }
        #endregion
        delegate void OnBeforeOutCompleteCall();

        #region animator callback
        private void OnInComplete()
        {
            Singleton<UIManager>.Instance.EnableUITouch();
        }

        private void OnOutComplete()
        {
            Close();
        }

        private void OnBeforeOutComplete()
        {
            if (_callback != null)
            {
                _callback();
            }
        }
        #endregion

        #region button callback
        private void OnHomeBtn()
        {
            Singleton<UIManager>.Instance.DisableUITouch();
            Out();
            _callback = () => Singleton<UIManager>.Instance.Open<HomeUI>();
        }

        private void OnRemoveAdsBtn()
        {
            _paymentWindow = Singleton<UIManager>.Instance.PopWindow(UIWindow.Payment) as OkWindow;
            _paymentWindow.okBtnOnClick = OnConfirmPayment;
        }

        private void OnConfirmPayment()
        {
            Singleton<PaymentManager>.Instance.RequestPayment(Const.RemoveAdsPurchaseKey, OnPaymentComplete);
        }

        private void OnIapBtn()
        {
            Singleton<PaymentManager>.Instance.RestoreIAP(OnRestoreIAPComplete);
        }

        private void OnRestoreIAPComplete(string identifier, string message)
        {
            if ("Success".Equals(message))
            {
                if (identifier == null || string.Empty.Equals(identifier))
                {
                    return;
                }
                Singleton<GameManager>.Instance.playerData.isPurchased = true;
                if (identifier.StartsWith(Const.CharacterPurchaseKeyPrefix))
                {
                    var id = Singleton<CharacterManager>.Instance.GetCharacterIdByPurchaseKey(identifier);
                    Singleton<GameManager>.Instance.playerData.BuyAvatar(id);
                }
            }
            else if ("IapConfigSuccess".Equals(message))
            {
                // IAP配置文件同步完成
            }
            else if ("Error".Equals(message))
            {
            }
        }

        private void OnPaymentComplete(string identifier, string message)
        {
            if (message == "Success")
            {
                _paymentWindow.Close();
                Singleton<UIManager>.Instance.EnableUITouch();
                Singleton<GameManager>.Instance.playerData.isPurchased = true;
            }
            else if (message == "IapConfigSuccess")
            {
                // IAP配置文件同步完成
            }
            else if (message == "Error")
            {
            }
        }

        private void OnShareBtn()
        {
            HEPlatform.Share(
                HESingleton<Localizatron>.Instance.Translate("system_share_text"),
                string.Empty,
                "https://play.google.com/store/apps/details?id=com.example.mrright3d"
            );
        }
        private void OnMovieBtn()
        {
            Singleton<UIManager>.Instance.DisableUITouch();
            Out();
            _callback = () => Singleton<UIManager>.Instance.Open<MovieUI>();
        }
        private void OnRateBtn()
        {
            Application.OpenURL(string.Empty);
        }

        private void OnSoundBtn(bool value)
        {
            Singleton<SoundManager>.Instance.isSoundEnable = value;
        }
        private void OnMusicBtn(bool value)
        {
            Singleton<SoundManager>.Instance.isMusicEnable = value;
            if (value)
            {
                Singleton<SoundManager>.Instance.PlayMusic(MusicType.UI, true);
            }
        }
        #endregion

        #region public function
        public override void Open()
        {
            base.Open();
            Singleton<UIManager>.Instance.RemainDefaultBackground(BackType.Default);
            Singleton<UIManager>.Instance.DisableUITouch();
            _callback = null;

            soundBtn.isOn = Singleton<SoundManager>.Instance.isSoundEnable;
            musicBtn.isOn = Singleton<SoundManager>.Instance.isMusicEnable;
        }

        public override void Close()
        {
            Singleton<UIManager>.Instance.ReleaseUseDefaultBackground();
            base.Close();
        }
        #endregion

        #region function
        private void Out()
        {
            _animator.SetBool("Out", true);
        }
        #endregion
    }
}
