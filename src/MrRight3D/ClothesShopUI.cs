/*
 * Drives a clothes-shop screen built on a page scroller with one page per character. Each loaded
 * page picks that character's coat data and refreshes its name, description, lock state and main
 * button. Open rebuilds the pages and a table of which coats are owned, colors owned characters
 * and discolors the rest, and shows the characters through a camera that Update slides along with
 * the scroll. The main button selects an owned coat, starts a system share for a share-locked
 * coat, or requests a payment; success on either path marks the coat owned and rebuilds the
 * scroller. Leaving plays an out animation whose events run a stored callback and then close the
 * screen.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using FensaTra;
using UnityEngine.Extensions;
using System;

namespace MrRight3D
{
    public class ClothesShopUI : UIBase
    {
        [Header("Button")]
        public Button homeBtn = null;
        public Button selectBtn = null;
        [Header("Text")]
        public Text nameTxt = null;
        public Text descTxt = null;
        public Text priceTxt = null;
        public Text starTxt = null;
        public Text buyDescTxt = null;
        [Header("MainButton")]
        public Image buyImage = null;
        public Sprite buySprite = null;
        public Sprite selectSprite = null;
        public Sprite shareSprite = null;
        [Header("Other")]
        public GameObject lockObj = null;
        public GameObject pagePrefab = null;
        public PageScroller pageScroll;
        /// <summary>
        /// World units per scroll pixel, so that the full content width maps to 3.5 units. A
        /// content width of 700 gives 0.005, and a content offset of -700 puts the camera at x =
        /// 3.5.
        /// </summary>
        float _scrollScaleX = 0;

        Animator _animator = null;
        CoatData _currentData = null;
        Transform _targetCamera = null;
        Text _btnTxt;
        OnComplete _beforeCompleteCallback = null;
        /// <summary>
        /// Ownership per coat id, filled in Open and cleared in Close. RefreshViews and OnSelectBtn
        /// index it directly, so every coat shown must have an entry.
        /// </summary>
        Dictionary<int, bool> tmpOwnDict;
        /// <summary>
        /// Tracks the share round trip through focus and pause events. It is 1 once sharing starts,
        /// 2 after focus is lost, 3 after a pause and 4 when focus returns and the reward is
        /// granted, then goes back to 0 on resume.
        /// </summary>
        int _shareStep;

        void Awake()
        {
            _animator = GetComponent<Animator>();
            // ClothesShopOut triggers both OnOutComplete, which closes this screen, and
            // OnBeforeOutComplete, which runs the callback stored by a button handler.
            _animator.AddCompleteEvent("ClothesShopIn", "OnInComplete")
                .AddCompleteEvent("ClothesShopOut", "OnOutComplete")
                .AddCompleteEvent("ClothesShopOut", "OnBeforeOutComplete",-5);
            homeBtn.onClick.AddListener(OnHomeBtn);
            selectBtn.onClick.AddListener(OnSelectBtn);
            _btnTxt = selectBtn.GetComponentInChildren<Text>();
            tmpOwnDict = new Dictionary<int, bool>();
            pageScroll.AddPageLoadedListener(OnPageLoaded);
        }

        void OnPageLoaded(int pageIndex)
        {
            // The page index is taken as a position order, not a coat id.
            _currentData = CharacterManager.Instance.CoatDataByPosOrder(pageIndex);
            RefreshViews();
        }

        void OnHomeBtn()
        {
            UIManager.Instance.DisableUITouch();
            Out();
            // Assigning after Out() still works, because the callback only runs from the out
            // animation's event.
            _beforeCompleteCallback = () =>
            {
                SelectLevelUI ui = UIManager.Instance.FindUI<SelectLevelUI>();
                ui.UseLastChapter();
                UIManager.Instance.Open<SelectLevelUI>();
            };
            SoundManager.Instance.PlaySound(SoundType.BtnClick);
        }

        void OnSelectBtn()
        {
            UIManager.Instance.DisableUITouch();
            // An owned coat becomes the player's character, and the screen leaves toward level
            // selection.
            if (tmpOwnDict[_currentData.cid])
            {
                GameManager.Instance.playerData.characterId = _currentData.cid;
                Out();
                _beforeCompleteCallback = () =>
                {
                    SelectLevelUI ui = UIManager.Instance.FindUI<SelectLevelUI>();
                    ui.UseLastChapter();
                    UIManager.Instance.Open<SelectLevelUI>();
                };
            }
            else
            {
                // Share-locked coat: touch is re-enabled at once, and the reward is granted later
                // by OnApplicationFocus once the share flow completes.
                if (_currentData.shareLock)
                {
                    DCManager.Instance.HitShareBtn();
                    ShareManager.Instance.SystemShareImage();
                    _shareStep = 1;
                    UIManager.Instance.EnableUITouch();
                }
                else
                {
                    string key = CharacterManager.Instance.GetCharacterPurchaseKey(_currentData.cid);
                    // With no purchase key there is nothing to buy, so touch is re-enabled to keep
                    // the screen usable.
                    if (key != null && !string.Empty.Equals(key))
                    {
                        PaymentManager.Instance.RequestPayment(key, OnPaymentComplete);
                    }
                    else
                    {
                        UIManager.Instance.EnableUITouch();
                    }
                }
            }
        }

        void OnPaymentComplete(string identifier, string message)
        {
            // Only the exact message "Success" grants the coat; any other result just re-enables
            // touch.
            if (message == "Success")
            {
                tmpOwnDict[_currentData.cid] = true;
                GameManager.Instance.playerData.BuyAvatar(_currentData.cid);
                CharacterManager.Instance.ColorCharacter(_currentData.cid);
                CharacterManager.Instance.ResetPosition();

                if (pageScroll != null)
                {
                    int posIndex = CharacterManager.Instance.PosIndexByCoatId(_currentData.cid);
                    // Rebuilds on the coat's new position index, falling back to page 0 when the
                    // index is negative. The scale is then recomputed from the new content size.
                    pageScroll.ReInitialized(posIndex >= 0 ? posIndex : 0);
                    _scrollScaleX = 3.5f / pageScroll.ContentSize.x;
                    RefreshViews();
                }
            }
            UIManager.Instance.EnableUITouch();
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
            if (_beforeCompleteCallback != null)
            {
                _beforeCompleteCallback();
            }
        }

        void Update()
        {
            // Null outside the span from Open to Close, so the camera is only driven while the
            // shop is shown.
            if (_targetCamera == null)
                return;

            Vector3 pos = _targetCamera.position;
            pos.x = -pageScroll.content.anchoredPosition.x * _scrollScaleX;
            _targetCamera.position = pos;
        }

        void OnApplicationFocus(bool focusState)
        {
            // A share counts only after this exact order: focus lost from step 1, a pause from
            // step 2, then focus regained at step 3.
            if (!focusState && _shareStep == 1)
            {
                _shareStep++;
            }
            else
            {
                if (focusState && _shareStep == 3)
                {
                    // Focus is back after the full sequence, so the coat is granted as a share
                    // reward along the same steps as a purchase.
                    _shareStep++;
                    if (_currentData != null)
                    {
                        tmpOwnDict[_currentData.cid] = true;
                        GameManager.Instance.playerData.ShareAvatar(_currentData.cid);
                        CharacterManager.Instance.ColorCharacter(_currentData.cid);
                        CharacterManager.Instance.ResetPosition();

                        if (pageScroll != null)
                        {
                            int posIndex = CharacterManager.Instance.PosIndexByCoatId(_currentData.cid);
                            pageScroll.ReInitialized(posIndex >= 0 ? posIndex : 0);
                            _scrollScaleX = 3.5f / pageScroll.ContentSize.x;
                            RefreshViews();
                        }
                    }
                }
                else if (focusState)
                {
                    // Regaining focus at any other step abandons the share flow.
                    _shareStep = 0;
                }
            }
        }

        void OnApplicationPause(bool paused)
        {
            if (paused && _shareStep == 2)
            {
                _shareStep++;
            }
            // Resuming after the reward was granted resets the flow.
            if (!paused && _shareStep == 4)
            {
                _shareStep = 0;
            }
        }

        public override void Open()
        {
            base.Open();

            _beforeCompleteCallback = null;
            // Rebuilt from coatList on every open; a duplicate cid in coatList would make
            // Dictionary.Add throw.
            tmpOwnDict.Clear();
            foreach (var v in CharacterManager.Instance.coatList)
            {
                if (v.own)
                {
                    tmpOwnDict.Add(v.cid, true);
                    CharacterManager.Instance.ColorCharacter(v.cid);
                }
                else
                {
                    tmpOwnDict.Add(v.cid, false);
                    CharacterManager.Instance.DiscolorCharacter(v.cid);
                }
            }
            UIManager.Instance.RemainDefaultBackground(BackType.Cloth);
            UIManager.Instance.DisableUITouch();
            CharacterManager.Instance.ResetPosition();
            // Show returns the camera transform that Update moves.
            _targetCamera = CharacterManager.Instance.Show();
            _currentData = CharacterManager.Instance.CoatDataByCharacterId(GameManager.Instance.playerData.characterId);
            starTxt.text = GameManager.Instance.playerData.AllStar() + "/" + GameManager.Instance.StarAmountInAll();

            // Recreates one page from the prefab per character, so the page count always matches
            // CharacterCount.
            pageScroll.RemoveAllPages();
            int characterCount = CharacterManager.Instance.CharacterCount();
            for (int i = 0; i < characterCount; i++)
            {
                GameObject page = Instantiate(pagePrefab);
                pageScroll.AddPage(page.GetComponent<RectTransform>());
            }
            int posIndex = CharacterManager.Instance.PosIndexByCoatId(_currentData.cid);
            pageScroll.ReInitialized(posIndex >= 0 ? posIndex : 0);
            _scrollScaleX = 3.5f / pageScroll.ContentSize.x;
            RefreshViews();
        }

        public override void Close()
        {
            base.Close();

            tmpOwnDict.Clear();
            UIManager.Instance.ReleaseUseDefaultBackground();
            CharacterManager.Instance.Hide();
            // Clearing the camera stops Update from moving it after close.
            _targetCamera = null;
        }

        void Out()
        {
            _animator.SetBool("Out", true);
            CharacterManager.Instance.HideWithAnimation();
        }

        void RefreshViews()
        {
            nameTxt.text = Localizatron.Instance.Translate(_currentData.nameKey);
            descTxt.text = _currentData.GetAbilityDesc();
            // Three states: owned shows Select; share-locked shows the share prompt; anything else
            // shows the star price and a purchase label taken from priceKey.
            if (tmpOwnDict[_currentData.cid])
            {
                lockObj.SetActive(false);
                buyDescTxt.gameObject.SetActive(false);
                _btnTxt.text = Localizatron.Instance.Translate("game_clothesshop_ui_select");
                buyImage.sprite = selectSprite;
            }
            else
            {
                if (_currentData.shareLock)
                {
                    lockObj.SetActive(true);
                    CommonFunc.SwitchChildActive(lockObj.transform, "NoStar", "Star");
                    buyDescTxt.gameObject.SetActive(true);
                    buyDescTxt.text = Localizatron.Instance.Translate("game_clothesshop_ui_shareget");
                    _btnTxt.text = Localizatron.Instance.Translate("game_clothesshop_ui_share");
                    buyImage.sprite = shareSprite;
                }
                else
                {
                    lockObj.SetActive(true);
                    CommonFunc.SwitchChildActive(lockObj.transform, "Star", "NoStar");
                    priceTxt.text = _currentData.star.ToString();
                    buyDescTxt.gameObject.SetActive(true);
                    buyDescTxt.text = Localizatron.Instance.Translate("game_clothesshop_ui_adremove");
                    _btnTxt.text = Localizatron.Instance.Translate(_currentData.priceKey);
                    buyImage.sprite = buySprite;
                }
            }
        }

        delegate void OnComplete();
    }
}
