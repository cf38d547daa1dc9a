// The game's screen rules (back key, chapter unlocking, win stars, game-over types), played through the host.
using System;
using System.Linq;
using MrRight3D;
using Xunit;

namespace Tests
{
    public class ScreenRules
    {

        static string Top(string print) { return print.Substring(print.IndexOf("screens: ", StringComparison.Ordinal)).Split('\n')[0]; }

        [Fact]
        public void BackFallsBackHomeStartsTheLevelAndClosesTheWindow()
        {
            string o = Player.Play(Player.NewData(), "click levelBtn", "click characterBtn", "back", "click levelBtn", "click level1", "back", "back",
                "tap", "wait 8", "back");
            // The coat shop has no branch of its own: everything closes and home opens.
            string home = Player.After(o, "back");
            Assert.StartsWith("screens: HomeUI, SnowUI, Background, font", Top(home));
            Assert.DoesNotContain("coat stage", home);
            // Waiting for the first tap, back plays the wait panel out and the run starts.
            string start = Player.After(o, "back", 3);
            Assert.Contains("InGameUI [RoseIdle] ", start);
            Assert.Contains("game: STARTED Level1", start);
            // The coat window over the win screen closes; the win screen stays.
            Assert.StartsWith("screens: NewClothWindow, GameWinUI,", Top(Player.After(o, "wait 8")));
            Assert.StartsWith("screens: GameWinUI, font", Top(Player.After(o, "back", 4)));
        }

        [Fact]
        public void BackLeavesTheLoadingWindowAndClosesEveryClosableWindow()
        {
            Host.Game g = Shared.Game;
            GameStatusType status = GameManager.Instance.gameStatus;
            // The host waits out a load before the next command, so here the key comes while the loading window is up
            // (status as while a level loads from level select); back then runs frames as long as a load may last.
            GameManager.Instance.gameStatus = GameStatusType.WAITING_FOR_START;
            try
            {
                g.Run("show");
                WindowBase loading = UIManager.Instance.PopWindow(UIWindow.Loading);
                string o = g.Run("back");
                Assert.Contains("LoadingWindow", Top(o));
                loading.Close();
                g.Run("wait 2");
                // Two closable windows: back closes both, not only the top one.
                UIManager.Instance.PopWindow(UIWindow.Payment);
                UIManager.Instance.PopWindow(UIWindow.Rate);
                Assert.Contains("RateWindow, PaymentWindow", Top(g.Run("show")));
                o = Top(g.Run("back"));
                Assert.DoesNotContain("Window", o);
            }
            finally { GameManager.Instance.gameStatus = status; }
        }

        [Fact]
        public void BackFromAResultScreenOpensTheLevelsChapter()
        {
            string data = Shared.Seeded(pd => { for (int i = 0; i < 22; i++) pd.LevelClear(i, 3); pd.MoviePlayEnd(3); });
            // Level select opens on chapter 3 (the last one open); back from a result opens the level's chapter instead.
            string o = Player.Play(data, "click levelBtn", "swipe right", "swipe right", "click level1", "tap", "tap", "wait 8", "back",
                "swipe left", "click level3", "tap", "wait 3", "back");
            Assert.Contains("texts: Chapter 3:", Player.After(o, "click levelBtn"));
            Assert.Contains("GameWinUI [Win3Star]", Player.After(o, "wait 8"));
            Assert.Contains("texts: Chapter 1:", Player.After(o, "back"));
            Assert.Contains("Chapter 2 - Level 3", Player.After(o, "click level3"));
            Assert.Contains("GameOverUI [GameOverIdle3]", Player.After(o, "wait 3"));
            Assert.Contains("texts: Chapter 2:", Player.After(o, "back", 2));
        }

        [Fact]
        public void ChaptersOpenByAPassedLevelOrByAllPassedWithEnoughStars()
        {
            // All of chapter 1 passed with 20 stars: chapter 2 (25) stays locked and is the page shown.
            string o = Player.Play(Shared.Seeded(pd => { for (int i = 0; i < 10; i++) pd.LevelClear(i, 2); }), "click levelBtn", "swipe right");
            Assert.Contains("[SelectLevelUIIdle ChapterLocked2Idle] texts: Chapter 2: The Long Road | (locked) | 20/25 ", o);
            Assert.Contains("texts: Chapter 1: First Steps | 1 | ★ | ★ | ☆ | 2 | ★ | ★ | ☆ |", Player.After(o, "swipe right"));
            // With 30 stars it opens, its first level waiting.
            o = Player.Play(Shared.Seeded(pd => { for (int i = 0; i < 10; i++) pd.LevelClear(i, 3); }), "click levelBtn");
            Assert.Contains("texts: Chapter 2: The Long Road | 1 | (next) | 2 | (locked) |", o);
            // A passed level opens its chapter whatever the stars (21); chapter 3 shows have/need.
            o = Player.Play(Shared.Seeded(pd => { for (int i = 0; i < 11; i++) pd.LevelClear(i, 1 + i % 3); }), "click levelBtn", "swipe left");
            Assert.Contains("texts: Chapter 2: The Long Road | 1 | ★ | ★ | ☆ | 2 | (next) | 3 | (locked) |", Player.After(o, "click levelBtn"));
            Assert.Contains("texts: Chapter 3: Snowy Town | (locked) | 21/50 ", Player.After(o, "swipe left"));
        }

        [Fact]
        public void WinStarsFollowTheMetConditionsAndTheCoatProgress()
        {
            // 12 stars held; the next coat needs 15. On level 5 a late turn misses the time, its rose is picked.
            string data = Shared.Seeded(pd => { for (int i = 0; i < 4; i++) pd.LevelClear(i, 3); });
            string o = Player.Play(data, "click levelBtn", "click level5", "tap", "wait 0.8", "tap", "wait 8", "click NextBtn", "tap", "tap", "wait 8",
                "click cancelBtn", "click RestartBtn", "tap", "tap", "wait 8");
            string two = Player.After(o, "wait 8"), three = Player.After(o, "wait 8", 2);
            Assert.StartsWith("screens: GameWinUI, font", Top(two)); // no coat crossed: no unlock window
            Assert.Contains("GameWinUI [Win2Star] texts: Reach the end | Items: <color=#382D59FF>1</color>/<color=#382D59FF>1</color> | Time: <color=#EB4540FF>", two);
            Assert.Contains("| 14/15 buttons:", two);
            Assert.Contains("[sound] Star1\n[sound] Star2", two);
            Assert.DoesNotContain("Star3", two);
            // All three met at level 6: the 15 stars are crossed and the coat window opens.
            Assert.Contains("NewClothWindow [NewClothWindowIdle] texts: Night Coat / Slows time | 15 ", three);
            Assert.Contains("GameWinUI [Win3Star]", three);
            Assert.Contains("| 15/15\n", three);
            Assert.Contains("[sound] Star1\n[sound] Star2\n[sound] Star3", three);
            // A replay that gains nothing: three stars again, but the progress stays at the stars held.
            string again = Player.After(o, "wait 8", 3);
            Assert.Contains("GameWinUI [Win3Star]", again);
            Assert.Contains("| 17/999 buttons:", again);
        }

        [Fact]
        public void GameOverTypeFollowsTheCheckpointAndTheLives()
        {
            // Level 2 gives 2 lives; die on the first lane, then after the checkpoint until no life is left.
            string data = Shared.Seeded(pd => pd.LevelClear(0, 1));
            string o = Player.Play(data, "click levelBtn", "click level2", "tap", "wait 3", "click restartBtn", "tap", "tap", "wait 2", "tap",
                "click reviveBtn", "tap", "tap", "click reviveBtn", "tap", "tap", "click levelSelectBtn");
            // Each variant shows only what it offers; with no checkpoint, a restart or level select.
            Assert.Contains("GameOverUI [GameOverIdle3] texts: 2/2 buttons: restartBtn levelSelectBtn\n", Player.After(o, "wait 3"));
            Assert.Contains("GameOverUI [GameOverIdle1] texts: 2/2 ", Player.After(o, "tap", 4));
            Assert.Contains("[achievement] achievement_not_right 100", Player.After(o, "click reviveBtn"));
            Assert.Contains("GameOverUI [GameOverIdle1] texts: 1/2 ", Player.After(o, "tap", 6));
            string second = Player.After(o, "click reviveBtn", 2);
            Assert.Contains("[achievement] achievement_never_quit 10", second);
            Assert.DoesNotContain("not_right", second);
            string last = Player.After(o, "tap", 8);
            Assert.Contains("GameOverUI [GameOverIdle2] texts: 0/2 ", last);
            Assert.Contains("[analytics] ShowVideoAdsBtn", last);
            Assert.StartsWith("screens: SelectLevelUI", Top(Player.After(o, "click levelSelectBtn")));
        }

        [Fact]
        public void ARevivePutsBackOnlyTheRosesPickedSinceTheCheckpointAndAReversePropTurnsLeft()
        {
            // Level 5's rose is after its checkpoint, level 10's before it; level 4's first lane reverses the turns.
            Host.Game g = Shared.Game;
            PlayerData pd = Shared.NewPlayer();
            for (int i = 0; i < 9; i++) pd.LevelClear(i, 3);
            Func<string, bool> inLevel = id => UnityEngine.Object.FindObjectsOfType<Prop>().Any(p => p.uniqueId == id);
            foreach (string cmd in new[] { "click levelBtn", "click level5", "tap", "tap", "wait 2.2", "tap" }) g.Run(cmd);
            Assert.False(inLevel("L5_rose0"));
            Assert.Contains("texts: 00:02 | 0/1 |", g.Run("click reviveBtn"));
            Assert.True(inLevel("L5_rose0"));
            string again = g.Run("tap");
            Assert.Contains("| 1/1 |", again);
            Assert.Contains("[sound] PickUpRose", again);
            foreach (string cmd in new[] { "click pauseBtn", "click levelBtn", "click level10", "tap", "tap", "wait 2.2", "tap" }) g.Run(cmd);
            Assert.Contains("texts: 00:02 | 1/1 |", g.Run("click reviveBtn"));
            Assert.False(inLevel("L10_rose0"));
            foreach (string cmd in new[] { "tap", "click pauseBtn", "click levelBtn", "click level4", "tap" }) g.Run(cmd);
            Assert.Contains("going Left", g.Run("tap"));
            foreach (string cmd in new[] { "click pauseBtn", "click levelBtn", "click homeBtn" }) g.Run(cmd);
            Assert.StartsWith("screens: HomeUI", Top(g.Run("show")));
        }

        [Fact]
        public void AWindowClosedByAButtonWithoutCallbackKeepsNoListener()
        {
            Host.Game g = Shared.Game;
            int calls = 0;
            var w = (OkWindow)UIManager.Instance.PopWindow(UIWindow.Payment);
            w.okBtnOnClick = () => calls++;
            g.Run("wait 1");
            // Cancel has no callback: the window closes at once, and its listeners go with it.
            Assert.DoesNotContain("Window", Top(g.Run("click cancelBtn")));
            w = (OkWindow)UIManager.Instance.PopWindow(UIWindow.Payment);
            w.okBtnOnClick = () => calls++;
            g.Run("wait 1");
            g.Run("click okBtn");
            Assert.Equal(1, calls);
            Assert.DoesNotContain("Window", Top(g.Run("click cancelBtn")));
        }

        [Fact]
        public void PausePanelResumesRestartsAndLeavesForTheChapter()
        {
            string data = Shared.Seeded(pd => { for (int i = 0; i < 12; i++) pd.LevelClear(i, 3); });
            string o = Player.Play(data, "click levelBtn", "swipe right", "click level5", "tap", "click pauseBtn", "wait 1", "click levelResume", "click pauseBtn",
                "click levelRestart", "tap", "click pauseBtn", "click levelBtn");
            string paused = Player.After(o, "wait 1");
            Assert.Contains("game: PAUSE Level5 player at (0.0, 1.5)", paused);
            Assert.Contains("texts: 00:00 |", paused);
            Assert.Contains("game: STARTED Level5", Player.After(o, "click levelResume"));
            Assert.Contains("game: TAP_FOR_START Level5 player at (0.0, 0.0)", Player.After(o, "click levelRestart"));
            string left = Player.After(o, "click levelBtn", 2);
            Assert.StartsWith("screens: SelectLevelUI", Top(left));
            Assert.Contains("Chapter 1:", left);
        }

        [Fact]
        public void TheClockSlowsTheWorldButNotThePlayerOnce()
        {
            // Coat 4 has bullet time: the clock's sequence runs in the slowed world, the player on real time.
            string data = Shared.Seeded(pd => { for (int i = 0; i < 6; i++) pd.LevelClear(i, 3); pd.characterId = 4; });
            string o = Player.Play(data, "click levelBtn", "click level7", "tap", "click clockBtn", "wait 1");
            string slow = Player.After(o, "click clockBtn");
            Assert.Contains("[sound] EnterBulletTime", slow);
            Assert.DoesNotContain("ExitBulletTime", slow);
            Assert.Contains("player at (0.0, 3.0)", slow);
            Assert.Contains("buttons: pauseBtn\n", slow);
            Assert.Contains("[sound] ExitBulletTime", Player.After(o, "wait 1"));
        }

        [Fact]
        public void APaidCoatIsOwnedAndSelectable()
        {
            // Only a test makes the billing stand-in say "Success".
            Host.Game g = Shared.Game;
            PlayerData pd = Shared.NewPlayer();
            PaymentManager.answer = "Success";
            try
            {
                g.Run("click levelBtn");
                g.Run("click characterBtn");
                for (int i = 0; i < 5; i++) g.Run("swipe left");
                string o = g.Run("click selectBtn");
                Assert.Contains("[payment] request character_6", o);
                Assert.Contains("Select | Gold Coat", o);
                Assert.True(pd.HasAvatarBought(6) && pd.isPurchased);
            }
            finally
            {
                PaymentManager.answer = "Error";
                g.Run("click homeBtn");
                g.Run("click homeBtn");
            }
            Assert.StartsWith("screens: HomeUI", Top(g.Run("show")));
        }
    }
}
