// One test a job of the README: the host run as a process, driven by typed commands, its print checked.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test runs the host on a data folder with a list of commands and checks its print. After
    /// takes a command and, optionally, which occurrence of it to read.
    /// </summary>
    public class Jobs
    {
        /// Level 1 from home: story skipped, started, the tutorial's pause answered by a turn; then the given commands.
        static string[] Level1(params string[] more)
        {
            // Level 1 is reached in six commands before the given ones.
            return new[] { "click levelBtn", "click level1", "back", "tap", "wait 0.6", "tap" }.Concat(more).ToArray();
        }

        static string FirstPrint(string output)
        {
            // The print before the echo of the first command, or all of it if no echo appears. The
            // later prints start with "> " and the command.
            int at = output.IndexOf("\n> ", StringComparison.Ordinal);
            return at < 0 ? output : output.Substring(0, at);
        }

        [Fact]
        public void StartOpensHome()
        {
            // The first print is the start screen, before any command has run.
            string o = Player.Play(Player.NewData(), "click levelBtn");
            string first = FirstPrint(o);
            Assert.StartsWith("screens: HomeUI, SnowUI, Background, font: Font en-US", first);
            Assert.Contains("buttons: levelBtn settingBtn", first);
            Assert.Contains("[music] UI", first);
            Assert.DoesNotContain("touch blocked", first);
            Assert.Contains("screens: SelectLevelUI", Player.After(o, "click levelBtn"));
        }

        [Fact]
        public void LevelSelectShowsChaptersAndLocks()
        {
            // 6 levels at 3 stars make 18 of the 25 stars chapter 2 needs.
            string data = Shared.Seeded(pd => { for (int i = 0; i < 6; i++) pd.LevelClear(i, 3); });
            string o = Player.Play(data, "click levelBtn", "swipe left", "swipe right", "click characterBtn", "click homeBtn", "click homeBtn");
            Assert.Contains("Chapter 1: First Steps | 1 | ★ | ★ | ★ | 2 |", Player.After(o, "click levelBtn"));
            // After six cleared levels, level 7 is next and level 8 is locked.
            Assert.Contains("| 6 | ★ | ★ | ★ | 7 | (next) | 8 | (locked)", Player.After(o, "click levelBtn"));
            Assert.Contains("Chapter 2: The Long Road | (locked) | 18/25", Player.After(o, "swipe left"));
            Assert.Contains("Chapter 1: First Steps", Player.After(o, "swipe right"));
            Assert.Contains("screens: ClothesShopUI", Player.After(o, "click characterBtn"));
            Assert.Contains("screens: SelectLevelUI", Player.After(o, "click homeBtn"));
            // The second homeBtn click returns to HomeUI.
            Assert.Contains("screens: HomeUI", Player.After(o, "click homeBtn", 2));
        }

        [Fact]
        public void PlayLevelOneToItsEnd()
        {
            // After Level1, the player waits 1, 3 and then 4 seconds.
            string o = Player.Play(Player.NewData(), Level1("wait 1", "wait 3", "wait 4"));
            Assert.Contains("StoryUI [StoryPart1]", Player.After(o, "click level1"));
            Assert.Contains("Cur Load Percent", Player.After(o, "click level1"));
            Assert.Contains("TAP_FOR_START Level1 player at (0.0, 0.0) going Forward, lightmaps 1", Player.After(o, "back"));
            Assert.Contains("game: STARTED Level1", Player.After(o, "tap"));
            string tutorial = Player.After(o, "wait 0.6");
            Assert.Contains("TutorialWindow", tutorial);
            Assert.Contains("game: PAUSE Level1 player at (0.0, 2.5)", tutorial);
            // The second tap answers the tutorial with a turn, and the player faces Back.
            Assert.Contains("going Back", Player.After(o, "tap", 2));
            Assert.Contains("[sound] ProtalIn", Player.After(o, "wait 1"));
            string cp = Player.After(o, "wait 3");
            Assert.Contains("player at (40.0, 0.0)", cp);
            // The checkpoint records 00:03 and raises its 2 barriers.
            Assert.Contains("checkpoint L1_cp time 00:03, barriers up: 2", cp);
            Assert.Contains("[sound] LadderOut", cp);
            Assert.Contains("GameWinUI", Player.After(o, "wait 4"));
        }

        [Fact]
        public void WinScreenShowsStarsCoatAndNextLevel()
        {
            string o = Player.Play(Player.NewData(), Level1("wait 8", "click okBtn", "click NextBtn"));
            string win = Player.After(o, "wait 8");
            // The first win reaches 3 stars, which unlocks the Red Coat with its extra life.
            Assert.Contains("NewClothWindow [NewClothWindowIdle] texts: Red Coat / +1 life", win);
            Assert.Contains("GameWinUI [Win3Star] texts: Reach the end | Items:", win);
            Assert.Contains("| 3/3", win);
            Assert.Contains("[sound] Star3", win);
            Assert.Contains("coat stage: UnlockCamera", win);
            string ok = Player.After(o, "click okBtn");
            // okBtn puts the new coat on and shows its icon in the notification.
            Assert.Contains("NotificationBar [NotificationBarIn] texts: New coat on! images: image=CoatIcon2", ok);
            Assert.Contains("NextBtn", ok);
            Assert.Contains("Chapter 1 - Level 2", Player.After(o, "click NextBtn"));
            Assert.Contains("TAP_FOR_START Level2 player at (0.0, 0.0) going Forward, lightmaps 1", Player.After(o, "click NextBtn"));
        }

        [Fact]
        public void ARosePickedOnLevelFiveGivesTheItemStar()
        {
            // Four cleared levels open level 5.
            string data = Shared.Seeded(pd => { for (int i = 0; i < 4; i++) pd.LevelClear(i, 3); });
            string o = Player.Play(data, "click levelBtn", "click level5", "tap", "tap", "wait 2.2", "wait 8");
            string picked = Player.After(o, "wait 2.2");
            // The rose was picked by 00:03, and the item count is 1 of 1.
            Assert.Contains("InGameUI [RosePlay] texts: 00:03 | 1/1 |", picked);
            Assert.Contains("[sound] PickUpRose", picked);
            string win = Player.After(o, "wait 8");
            Assert.Contains("GameWinUI [Win3Star] texts: Reach the end | Items: <color=#382D59FF>1</color>/<color=#382D59FF>1</color>", win);
            Assert.Contains("[sound] Star3", win);
        }

        [Fact]
        public void GameOverRevivesAtTheCheckpoint()
        {
            // Level 2 gives 2 lives: die after the checkpoint and revive until none is left; then the video or a restart.
            string data = Shared.Seeded(pd => pd.LevelClear(0, 1));
            // Revives, a remove-ads offer, a video revive and finally a restart.
            string o = Player.Play(data, "click levelBtn", "click level2", "tap", "tap", "wait 2", "tap", "click reviveBtn", "tap", "tap", "click reviveBtn",
                "tap", "tap", "click reviveBtn", "click offAdBtn", "click okBtn", "back", "click movieBtn", "tap", "tap", "click restartBtn");
            // The third tap is the first death, with 2 of 2 lives and a revive offer.
            Assert.Contains("GameOverUI [GameOverIdle1] texts: 2/2 | Revive at the checkpoint? buttons: restartBtn reviveBtn levelSelectBtn\n", Player.After(o, "tap", 3));
            string revived = Player.After(o, "click reviveBtn");
            // The revive starts at the checkpoint (20, 1.5).
            Assert.Contains("0/0 | 1 | Chapter 1 - Level 2", revived);
            Assert.Contains("TAP_FOR_START Level2 player at (20.0, 1.5)", revived);
            Assert.Contains("[sound] Revive", revived);
            string none = Player.After(o, "tap", 7);
            // The seventh tap finds 0 of 2 lives, and reviveBtn is replaced by shop, movie and
            // offAd buttons.
            Assert.Contains("GameOverUI [GameOverIdle2] texts: 0/2 buttons: restartBtn levelSelectBtn shopBtn movieBtn offAdBtn\n", none);
            // The third reviveBtn click finds no such button.
            Assert.Contains("! no button reviveBtn", Player.After(o, "click reviveBtn", 3));
            string pay = Player.After(o, "click okBtn");
            Assert.Contains("[payment] request remove_ads", pay);
            Assert.Contains("screens: PaymentWindow", pay);
            string video = Player.After(o, "click movieBtn");
            Assert.Contains("[ad] video", video);
            Assert.Contains("TAP_FOR_START Level2 player at (20.0, 1.5)", video);
            Assert.Contains("GameOverUI [GameOverIdle2]", Player.After(o, "tap", 9));
            // The restart returns to (0, 0) with 2 lives.
            Assert.Contains("0/0 | 2 | Chapter 1 - Level 2 | 0 | 00:07\n  game: TAP_FOR_START Level2 player at (0.0, 0.0)", Player.After(o, "click restartBtn"));
        }

        [Fact]
        public void CoatShopFollowsSwipesSharesAndBuys()
        {
            // Four swipes reach the Sunny Coat. Blur, pause, focus and resume follow its share
            // before moving on.
            string o = Player.Play(Player.NewData(), "click levelBtn", "click characterBtn", "swipe left", "swipe left", "swipe left", "swipe left",
                "click selectBtn", "app blur", "app pause", "app focus", "app resume", "swipe left", "click selectBtn", "swipe right",
                "click selectBtn", "click characterBtn");
            Assert.Contains("coat stage: ShopCamera at x 0.00", Player.After(o, "click characterBtn"));
            // One swipe moves the shop camera to x 0.58.
            Assert.Contains("coat stage: ShopCamera at x 0.58", Player.After(o, "swipe left"));
            string share = Player.After(o, "swipe left", 4);
            Assert.Contains("Sunny Coat", share);
            Assert.Contains("selectBtn=Share", share);
            Assert.Contains("coat stage: ShopCamera at x 2.33", share);
            Assert.Contains("[share] screenshot", Player.After(o, "click selectBtn"));
            // While paused, the coat still asks for a share.
            Assert.Contains("selectBtn=Share", Player.After(o, "app pause"));
            // On focus, the shared coat becomes selectable.
            Assert.Contains("Select | Sunny Coat", Player.After(o, "app focus"));
            string buy = Player.After(o, "click selectBtn", 2);
            // The next coat asks for a purchase and still shows Buy afterwards.
            Assert.Contains("[payment] request character_6", buy);
            Assert.Contains("selectBtn=Buy", buy);
            Assert.Contains("screens: SelectLevelUI", Player.After(o, "click selectBtn", 3));
            // The Sunny Coat, selected before, is still selected.
            Assert.Contains("Select | Sunny Coat", Player.After(o, "click characterBtn", 2));
        }

        [Fact]
        public void SettingsAreKeptAfterARestart()
        {
            // Both runs use the same data folder.
            string data = Player.NewData();
            string o = Player.Play(data, "click settingBtn", "click soundBtn", "click musicBtn");
            Assert.Contains("soundBtn(on) musicBtn(on)", Player.After(o, "click settingBtn"));
            Assert.Contains("soundBtn(off) musicBtn(on)", Player.After(o, "click soundBtn"));
            Assert.Contains("soundBtn(off) musicBtn(off)", Player.After(o, "click musicBtn"));
            o = Player.Play(data, "click settingBtn");
            // With music off, the second run's start plays no music.
            Assert.DoesNotContain("[music]", FirstPrint(o));
            Assert.Contains("soundBtn(off) musicBtn(off)", Player.After(o, "click settingBtn"));
            // No click sound is played anywhere in the second run.
            Assert.DoesNotContain("[sound] BtnClick", o);
        }

        [Fact]
        public void MovieGalleryAndStory()
        {
            string data = Shared.Seeded(pd => { for (int i = 0; i < 6; i++) pd.LevelClear(i, 3); });
            string o = Player.Play(data, "click settingBtn", "click movieBtn", "swipe left", "swipe right", "click movie1", "tap", "tap", "back", "click homeBtn");
            Assert.Contains("buttons: movie1 homeBtn", Player.After(o, "click movieBtn"));
            // The second movie is locked at 18 of 25 stars.
            Assert.Contains("texts: (locked) | 18/25 buttons: movie2", Player.After(o, "swipe left"));
            string typing = Player.After(o, "click movie1");
            // The text types out, so only its start shows right after opening.
            Assert.Contains("StoryUI [StoryPart1] texts: He w", typing);
            Assert.DoesNotContain("thought of her", typing);
            // The first tap completes the text.
            Assert.Contains("texts: He woke up and thought of her. | ▼", Player.After(o, "tap"));
            string next = Player.After(o, "tap", 2);
            Assert.Contains("screens: StoryUI", next);
            Assert.DoesNotContain("He woke", next);
            string back = Player.After(o, "back");
            // Back goes straight to MovieUI and leaves StoryUI.
            Assert.StartsWith("> back\nscreens: MovieUI", back);
            Assert.DoesNotContain("StoryUI", back);
            // The story gives the sounds back when it ends.
            Assert.Contains("[sound] BtnClick", Player.After(o, "click homeBtn"));
        }

        [Fact]
        public void BackKeyOnEachScreen()
        {
            string o = Player.Play(Player.NewData(), "click settingBtn", "click removeAdsBtn", "back", "back", "click levelBtn", "click level1",
                "back", "tap", "wait 0.6", "back", "back", "back", "wait 2", "tap", "back", "back", "back", "dialog 1");
            // Each back is paired with the screen it leaves the player on.
            Assert.StartsWith("> back\nscreens: SettingUI", Player.After(o, "back"));
            Assert.StartsWith("> back\nscreens: HomeUI", Player.After(o, "back", 2));
            Assert.StartsWith("> back\nscreens: InGameUI", Player.After(o, "back", 3));
            // The fourth back, during the tutorial pause, acts as a turn.
            Assert.Contains("STARTED Level1 player at (1.6, 1.6) going Back", Player.After(o, "back", 4));
            Assert.Contains("pausePanelIdle", Player.After(o, "back", 5));
            Assert.Contains("game: PAUSE", Player.After(o, "back", 5));
            // The sixth back resumes the paused game.
            Assert.Contains("game: STARTED", Player.After(o, "back", 6));
            Assert.Contains("screens: GameOverUI", Player.After(o, "tap", 2));
            Assert.StartsWith("> back\nscreens: SelectLevelUI", Player.After(o, "back", 7));
            Assert.StartsWith("> back\nscreens: HomeUI", Player.After(o, "back", 8));
            // On HomeUI, back asks whether to quit.
            Assert.Contains("[dialog] Do you want to quit the game? [Cancel|Yes]", Player.After(o, "back", 9));
            Assert.Contains("[quit]", Player.After(o, "dialog 1"));
        }

        /// <summary>
        /// Looks for the script in the test binary's folder and each folder above it. If none has
        /// it, falls back to a path relative to this source file, taken at build time.
        /// </summary>
        static string ServerScript([CallerFilePath] string source = "")
        {
            const string script = "stubs/promotion/server.py";
            for (string d = AppContext.BaseDirectory; d != null; d = Path.GetDirectoryName(d))
                if (File.Exists(Path.Combine(d, script))) return Path.Combine(d, script);
            return Path.Combine(Path.GetDirectoryName(source), "..", script);
        }

        [Fact]
        public void PromotionWindowOpensTheLink()
        {
            // Binding to port 0 gets a free port from the system. It is released right away for
            // the script to use.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var psi = new ProcessStartInfo("python3") { RedirectStandardOutput = true, UseShellExecute = false };
            psi.ArgumentList.Add(ServerScript());
            psi.ArgumentList.Add(port.ToString());
            Process server = Process.Start(psi);
            try
            {
                // Retries every 100 ms. The filter lets the 51st failure escape, so the test fails
                // after about 5 s without a server.
                for (int i = 0; ; i++)
                {
                    try { using (new TcpClient("127.0.0.1", port)) break; }
                    catch (SocketException) when (i < 50) { System.Threading.Thread.Sleep(100); }
                }
                // PlayVia points the host at the local server.
                string o = Player.PlayVia(Player.NewData(), "http://127.0.0.1:" + port, "click promotionBtn", "click okBtn");
                Assert.Contains("buttons: levelBtn settingBtn heBtn rankBtn promotionBtn", FirstPrint(o));
                Assert.Contains("PromotionWindow [PromotionWindowIdle] buttons: okBtn cancelBtn images: okBtn=4x4", Player.After(o, "click promotionBtn"));
                Assert.Contains("[url] http://promotion.example/link", Player.After(o, "click okBtn"));
            }
            finally
            {
                // Waiting for the exit lets the same port be bound again below.
                server.Kill();
                server.WaitForExit();
            }
            // A server whose image fails: no button, and nothing kept as the image.
            var failing = new HttpListener();
            // This server answers promotion.php with a config and returns 404 for the image.
            failing.Prefixes.Add("http://*:" + port + "/");
            failing.Start();
            Task.Run(() =>
            {
                for (HttpListenerContext c; (c = failing.GetContext()) != null; c.Response.Close())
                {
                    bool config = c.Request.RawUrl.Contains("promotion.php");
                    byte[] body = Encoding.UTF8.GetBytes(config ? "{\"LinkUrl\":\"http://promotion.example/link\",\"ImageUrl\":\"http://promotion.example/gone.png\"}" : "gone");
                    c.Response.StatusCode = config ? 200 : 404;
                    c.Response.OutputStream.Write(body, 0, body.Length);
                }
            });
            string data = Player.NewData();
            // Only the start matters here: promotionBtn must be missing.
            string none = FirstPrint(Player.PlayVia(data, "http://127.0.0.1:" + port));
            failing.Stop();
            Assert.Contains("buttons: levelBtn settingBtn heBtn rankBtn\n", none);
            // No png file was written to the data folder.
            Assert.Empty(Directory.GetFiles(data, "*.png"));
        }

        [Fact]
        public void ProgressIsKeptAcrossARestart()
        {
            string data = Player.NewData();
            string o = Player.Play(data, Level1("wait 8", "click okBtn", "click LevelBtn", "click level2", "tap", "tap", "wait 2", "tap", "click reviveBtn"));
            // The printed count for the achievement is 5 after one revive.
            Assert.Contains("[achievement] achievement_never_quit 5", Player.After(o, "click reviveBtn"));
            o = Player.Play(data, "click levelBtn", "click characterBtn", "click homeBtn", "click level2", "tap", "tap", "wait 2", "tap", "click reviveBtn");
            // Level 1's 3 stars were kept, and level 2 is next.
            Assert.Contains("Chapter 1: First Steps | 1 | ★ | ★ | ★ | 2 | (next) | 3 | (locked)", Player.After(o, "click levelBtn"));
            Assert.Contains("Select | Red Coat", Player.After(o, "click characterBtn"));
            // Level 2's 2 lives plus the Red Coat's one give 3.
            Assert.Contains("0/0 | 3 | Chapter 1 - Level 2", Player.After(o, "click level2"));
            // The count goes on from 5 to 10, so it was saved across the restart.
            Assert.Contains("[achievement] achievement_never_quit 10", Player.After(o, "click reviveBtn"));
        }
    }
}
