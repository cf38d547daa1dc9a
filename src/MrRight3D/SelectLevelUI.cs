/*
 * Builds a paged chapter picker and handles leaving it. Open rebuilds every page: reachable
 * chapters get a level page with buttons, and locked ones get an image page showing the stars
 * needed. Each exit path disables touch and plays "Out" on the screen and on the current page. It
 * then sets either _beforeOutCallback, to open another screen, or _selectedLevelName, so
 * OnOutComplete loads that level after closing. Close remembers the current page for
 * UseLastChapter, and callers set a forced chapter before Open.
 */
namespace MrRight3D
{
    using FensaTra;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class SelectLevelUI : UIBase
    {
        private Animator _animator;
        private SelectLevelUI.OnBeforeOutCompleteCall _beforeOutCallback;
        /// <summary>
        /// Chapter page to open on, or -1 for none. UseLastChapter and UseLevelChapter set it,
        /// InitializePageScroll applies it, and Close clears it.
        /// </summary>
        private int _forceIndex = -1;
        /// <summary>
        /// Page shown at the last Close. Open resets it to -1, so UseLastChapter must be called
        /// before Open to take effect.
        /// </summary>
        private int _lastIndex = -1;
        private Localizatron _localization;
        /// <summary>
        /// Level to load after the exit animation; null means leaving without loading.
        /// </summary>
        private string _selectedLevelName;
        public Text chapterText;
        public Button characterBtn;
        /// <summary>
        /// Indexed by chapter, so it needs an entry for every chapter that can be locked.
        /// </summary>
        public GameObject[] imagePagePrefabs;
        public GameObject levelPagePrefab;
        public Button homeBtn;
        public PageScroller pageScroll;

        private void Awake()
        {
            this._animator = base.transform.GetComponent<Animator>();
            this._animator.AddCompleteEvent("SelectLevelOtherIn", "OnInComplete", 0).AddCompleteEvent("SelectLevelOtherOut", "OnOutComplete", 0).AddCompleteEvent("SelectLevelOtherOut", "OnBeforeOutComplete", -5);
            this._localization = HESingleton<Localizatron>.Instance;
            this.pageScroll.AddPageLoadedListener(new PageScroller.OnPageLoaded(this.OnPageChanged));
            this.homeBtn.onClick.AddListener(new UnityAction(this.OnHomeBtn));
            this.characterBtn.onClick.AddListener(new UnityAction(this.OnCharacterBtn));
        }

        public override void Close()
        {
            base.Close();
            this._lastIndex = this.pageScroll.CurrentIndex;
            this._forceIndex = -1;
            this.pageScroll.RemoveAllPages();
            Singleton<UIManager>.Instance.ReleaseUseDefaultBackground();
        }

        private void InitializePageScroll()
        {
            int passedLevelQty = Singleton<GameManager>.Instance.playerData.PassedLevelQty();
            int count = Singleton<GameManager>.Instance.levelList.Count;
            int allStar = Singleton<GameManager>.Instance.playerData.AllStar();
            // This rounds up, so a partial last chapter still gets a page. For example, 25 levels
            // at 10 per chapter gives 3 pages.
            int chapterCount = Mathf.CeilToInt(((float) count) / Const.LevelPerChapter);
            this.pageScroll.RemoveAllPages();
            int index = 0;
            for (int i = 0; i < chapterCount; i++)
            {
                int starNeed = Singleton<GameManager>.Instance.StarNeedByChapterId(i + 1);
                // A chapter is reachable once a level inside it has been passed. A chapter whose
                // first level is exactly the next one unlocks only when enough stars are held. For
                // example, with 20 levels passed and 10 per chapter, chapter index 2 needs stars.
                if ((passedLevelQty > (i * Const.LevelPerChapter)) || ((passedLevelQty == (i * Const.LevelPerChapter)) && (starNeed <= allStar)))
                {
                    GameObject levelPageObject = UnityEngine.Object.Instantiate<GameObject>(this.levelPagePrefab);
                    this.pageScroll.AddPage(levelPageObject.GetComponent<RectTransform>());
                    LevelPage levelPage = levelPageObject.GetComponent<LevelPage>();
                    levelPage.AddLevelButtonClickedListener(new LevelPage.OnLevelButtonClicked(this.OnLevelButtonClicked));
                    levelPage.InitPage(passedLevelQty, i * Const.LevelPerChapter);
                    index = i;
                }
                else
                {
                    GameObject imagePage = UnityEngine.Object.Instantiate<GameObject>(this.imagePagePrefabs[i]);
                    this.pageScroll.AddPage(imagePage.GetComponent<RectTransform>());
                    imagePage.GetComponent<MovieButton>().InitGreyButton(allStar, starNeed);
                }
            }
            // If the last reachable chapter is fully passed but the next one lacks stars, the view
            // moves on to that locked page. With 20 passed at 10 per chapter and too few stars,
            // index 1 becomes 2; with enough stars, index is already 2 and nothing changes.
            if (index != (chapterCount - 1) && passedLevelQty == ((index + 1) * Const.LevelPerChapter))
            {
                index++;
            }
            // A forced chapter overrides the computed page only when it is within range.
            if ((this._forceIndex >= 0) && (this._forceIndex < chapterCount))
            {
                index = this._forceIndex;
            }
            this.pageScroll.ReInitialized(index);
        }

        private void OnBeforeOutComplete()
        {
            if (this._beforeOutCallback != null)
            {
                this._beforeOutCallback();
            }
        }

        private void OnCharacterBtn()
        {
            Singleton<UIManager>.Instance.DisableUITouch();
            this.UpdateOutValue();
            this._beforeOutCallback = delegate {
                Singleton<UIManager>.Instance.Open<ClothesShopUI>();
            };
        }

        private void OnHomeBtn()
        {
            Singleton<UIManager>.Instance.DisableUITouch();
            this.UpdateOutValue();
            this._beforeOutCallback = delegate {
                Singleton<UIManager>.Instance.Open<HomeUI>();
            };
        }

        private void OnInComplete()
        {
            Singleton<UIManager>.Instance.EnableUITouch();
        }

        private void OnLevelButtonClicked(int levelIndex)
        {
            List<string> levelList = Singleton<GameManager>.Instance.levelList;
            // Out-of-range indices are ignored entirely, with no animation and no touch change.
            if ((levelIndex >= 0) && (levelIndex < levelList.Count))
            {
                Singleton<UIManager>.Instance.DisableUITouch();
                this.UpdateOutValue();
                this._selectedLevelName = levelList[levelIndex];
            }
        }

        private void OnOutComplete()
        {
            // Close runs first, so the current page is recorded before the level load starts.
            this.Close();
            if (this._selectedLevelName != null)
            {
                Singleton<GameManager>.Instance.LoadLevel(this._selectedLevelName, null, true);
            }
        }

        private void OnPageChanged(int index)
        {
            // The localization key uses the 1-based chapter number; page 0 reads
            // "game_common_ui_chapter1".
            this.chapterText.text = this._localization.Translate("game_common_ui_chapter" + (index + 1));
        }

        public override void Open()
        {
            base.Open();
            this._lastIndex = -1;
            Singleton<GameManager>.Instance.gameStatus = GameStatusType.WAITING_FOR_START;
            Singleton<UIManager>.Instance.RemainDefaultBackground(BackType.Default);
            Singleton<UIManager>.Instance.DisableUITouch();
            this.InitializePageScroll();
            this._selectedLevelName = null;
            this._beforeOutCallback = null;
        }

        private void UpdateOutValue()
        {
            this._animator.SetBool("Out", true);
            // The page animator is optional; pages without one simply stay put while the screen
            // animates out.
            RectTransform page = this.pageScroll.GetPage(this.pageScroll.CurrentIndex);
            if (page)
            {
                Animator pageAnimator = page.GetComponent<Animator>();
                if (pageAnimator)
                {
                    pageAnimator.SetBool("Out", true);
                }
            }
        }

        public void UseLastChapter()
        {
            this._forceIndex = this._lastIndex;
        }

        public void UseLevelChapter(int levelIndex)
        {
            // Zero-based chapter. For example, level index 25 at 10 per chapter gives chapter 2.
            // Out-of-range results are ignored in InitializePageScroll.
            this._forceIndex = Mathf.FloorToInt(((float) levelIndex) / Const.LevelPerChapter);
        }

        private delegate void OnBeforeOutCompleteCall();
    }
}
