/*
 * Shows a paged gallery of story movies, each unlocked by both a passed-level count and a total
 * star count. Open sets the waiting status, keeps the default background, blocks touch and builds
 * the pages; touch returns when "MovieIn" completes. The home button plays "Out", and two
 * callbacks on "MovieOut" then open HomeUI and close this screen. Tapping an unlocked movie sets
 * up and opens StoryUI.
 */
namespace MrRight3D
{
    using FensaTra;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class MovieUI : UIBase
    {
        /// <summary>
        /// Passed-level threshold for each page. Its length sets the page count, so every page
        /// index has an entry.
        /// </summary>
        [SerializeField]
        private int[] _passedLvQty;
        private Animator _animator;
        public Button homeBtn;
        public PageScroller pageScroll;

        private void Awake()
        {
            this._animator = base.transform.GetComponent<Animator>();
            this._animator.AddCompleteEvent("MovieIn", "OnInComplete", 0).AddCompleteEvent("MovieOut", "OnOutComplete", 0).AddCompleteEvent("MovieOut", "OnBeforeOutComplete", -5);
            this.homeBtn.onClick.AddListener(new UnityAction(this.OnHomeBtn));
        }

        public override void Close()
        {
            base.Close();
            Singleton<UIManager>.Instance.ReleaseUseDefaultBackground();
        }

        private void InitializePageScroll()
        {
            int passedLevelQty = Singleton<GameManager>.Instance.playerData.PassedLevelQty();
            int allStar = Singleton<GameManager>.Instance.playerData.AllStar();
            this.pageScroll.BindAllPagesInContent(this._passedLvQty.Length);
            int pageCount = this.pageScroll.PageCount();
            int index = 0;
            for (int i = 0; i < pageCount; i++)
            {
                MovieButton movieButton = this.pageScroll.GetPage(i).GetComponent<MovieButton>();
                movieButton.RemoveAllClickListeners();
                Animator animator = movieButton.GetComponent<Animator>();
                animator.enabled = false;
                // A movie unlocks only when both thresholds are met. Locked pages with a chapter
                // id show the stars held against the stars needed; the others show a plain grey
                // button.
                if ((passedLevelQty >= this._passedLvQty[i]) && (allStar >= Singleton<GameManager>.Instance.StarNeedByChapterId(movieButton.chapterId)))
                {
                    movieButton.InitColorButton();
                    movieButton.AddClickListener(new MovieButton.OnClicked(this.OnMovieBtn));
                    // Tracks the last unlocked page, so the scroller opens there; with none
                    // unlocked it opens at page 0.
                    index = i;
                }
                else if (movieButton.chapterId > 0)
                {
                    movieButton.InitGreyButton(allStar, Singleton<GameManager>.Instance.StarNeedByChapterId(movieButton.chapterId));
                }
                else
                {
                    movieButton.InitGreyButton();
                }
            }
            this.pageScroll.ReInitialized(index);
        }

        private void OnBeforeOutComplete()
        {
            Singleton<UIManager>.Instance.Open<HomeUI>();
        }

        private void OnHomeBtn()
        {
            Singleton<UIManager>.Instance.DisableUITouch();
            this._animator.SetBool("Out", true);
        }

        private void OnInComplete()
        {
            Singleton<UIManager>.Instance.EnableUITouch();
        }

        private void OnMovieBtn(int chapterId, int movieId)
        {
            StoryUI ui = Singleton<UIManager>.Instance.FindUI<StoryUI>();
            ui.movieId = movieId;
            ui.enterType = StoryEnterType.Movie;
            Singleton<UIManager>.Instance.Open<StoryUI>();
        }

        private void OnOutComplete()
        {
            this.Close();
        }

        public override void Open()
        {
            base.Open();
            Singleton<GameManager>.Instance.gameStatus = GameStatusType.WAITING_FOR_START;
            Singleton<UIManager>.Instance.RemainDefaultBackground(BackType.Default);
            Singleton<UIManager>.Instance.DisableUITouch();
            this.InitializePageScroll();
        }
    }
}
