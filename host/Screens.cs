// The screen and window prefabs: each script's serialized fields, the objects it looks up by name, and an animator
// with the states and parameters it names. Pictures are placeholders; a few show as short texts ("★", "(locked)").
using System;
using System.Collections.Generic;
using MrRight3D;
using UnityEngine;
using UnityEngine.UI;
using static Host.B;

namespace Host
{
    static partial class Scene
    {
        /// <summary>
        /// Every screen and window builder below starts from this object, then adds its children
        /// and its script to it.
        /// </summary>
        static GameObject Screen(string name) { return UI(name, P); }

        /// <summary>
        /// Makes one button per name under parent and keeps the order of the names, so callers read
        /// the result by position. In Home, b[0] is levelBtn and b[4] is promotionBtn, and the
        /// field pairs given to Add follow that same order.
        /// </summary>
        static Button[] Btns(Transform parent, params string[] names)
        {
            var r = new Button[names.Length];
            for (int i = 0; i < names.Length; i++) r[i] = Btn(names[i], parent);
            return r;
        }

        /// <summary>
        /// The PageScroller's content field gets the content child. Pages made later under
        /// scroll.content, as Movie does, therefore land inside the scroll. SelectLevel and
        /// ClothesShop instead give their script a page prefab beside it.
        /// </summary>
        static PageScroller Scroller(Transform parent)
        {
            GameObject go = UI("pageScroll", parent);
            return Add<PageScroller>(go, "content", RT(UI("content", go.transform)));
        }

        static GameObject Snow()
        {
            // SnowUI is given only startTime; the ParticleSystem sits on the snow child, not on
            // the screen.
            GameObject s = Screen("SnowUI");
            Go("snow", s.transform).AddComponent<ParticleSystem>();
            Add<SnowUI>(s, "startTime", 2);
            return s;
        }

        static GameObject Home()
        {
            GameObject s = Screen("HomeUI");
            Button[] b = Btns(s.transform, "levelBtn", "settingBtn", "heBtn", "rankBtn", "promotionBtn");
            Add<HomeUI>(s, "levelBtn", b[0], "settingBtn", b[1], "heBtn", b[2], "rankBtn", b[3], "promotionBtn", b[4]);
            // The first three entries name the states. HomeIn runs on into HomeIdle, and only
            // NextPanel takes HomeIdle to HomeOut, so the screen stays idle until that is set.
            Anim(s, "HomeIn:0.5", "HomeIdle~", "HomeOut", "HomeIn>HomeIdle@", "HomeIdle>HomeOut NextPanel");
            return s;
        }

        /// A page's own in/out animation (SelectLevelUI plays the current page out with it).
        static void PageAnim(GameObject page) { InOut(page, "PageIn", "PageOut"); }

        static GameObject SelectLevel()
        {
            GameObject s = Screen("SelectLevelUI");
            // The level page is not made under the screen; SelectLevelUI receives it as
            // levelPagePrefab instead of as a child.
            GameObject page = UI("LevelPage", P);
            var buttons = new LevelButton[10];
            // Ten buttons, one per level on a page. Index i is named and labelled i + 1, so the
            // page reads level1 to level10, with the same number in its disabled, waiting and
            // passed texts.
            for (int i = 0; i < 10; i++)
            {
                Button btn = Btn("level" + (i + 1), page.transform);
                Transform t = btn.transform;
                string n = (i + 1).ToString();
                Text[] txts = { Txt("disableTxt", t, n, false), Txt("waitTxt", t, n, false), Txt("passedTxt", t, n, false) };
                var stars = new GameObject[6];
                // Six star objects make three filled/empty pairs: k / 2 + 1 picks the star and odd
                // k the empty one. So k = 0 gives star1 (★), k = 1 gives star1Empty (☆) and k = 5
                // gives star3Empty.
                for (int k = 0; k < 6; k++) stars[k] = Txt("star" + (k / 2 + 1) + (k % 2 == 0 ? "" : "Empty"), t, k % 2 == 0 ? "★" : "☆", false).gameObject;
                buttons[i] = Add<LevelButton>(btn.gameObject, "levelTxts", txts,
                    "disableObjs", new[] { Txt("locked", t, "(locked)", false).gameObject }, "waitObjs", new[] { Txt("next", t, "(next)", false).gameObject },
                    "passedObjs", new[] { Img("passed", t, false).gameObject }, "stars", stars, "btn", btn);
            }
            Add<LevelPage>(page, "levelBtns", buttons);
            PageAnim(page);
            var locked = new GameObject[5];
            // Five lock pages for chapters 1 to 5, with movie 0 where the gallery in Movie uses 1
            // to 6, so the same MovieButton serves as a star lock.
            for (int i = 0; i < 5; i++) locked[i] = MoviePage("ChapterLocked" + (i + 1), P, i + 1, 0);
            Text chapter = Txt("chapterText", s.transform, "");
            Button[] b = Btns(s.transform, "homeBtn", "characterBtn");
            Add<SelectLevelUI>(s, "chapterText", chapter, "homeBtn", b[0], "characterBtn", b[1], "levelPagePrefab", page,
                "imagePagePrefabs", locked, "pageScroll", Scroller(s.transform));
            // These clips move the screen's other parts; the pages swap through their own PageIn
            // and PageOut.
            InOut(s, "SelectLevelOtherIn", "SelectLevelOtherOut");
            return s;
        }

        /// A picture page with a MovieButton: a movie of the gallery, or a chapter locked by stars.
        static GameObject MoviePage(string name, Transform parent, int chapter, int movie)
        {
            GameObject page = UI(name, parent, typeof(Image));
            GameObject lockedObj = UI("locked", page.transform);
            Txt("lockTxt", lockedObj.transform, "(locked)");
            // The Image is the one typeof(Image) asked for when the page was made, and the Button
            // goes on the same object, so the whole picture is the tap target. The lock and star
            // texts sit under lockedObj, so hiding lockedObj hides both.
            Add<MovieButton>(page, "greyMaterial", Mat("Grey"), "lockedObj", lockedObj, "button", page.AddComponent<Button>(),
                "starTxt", Txt("starTxt", lockedObj.transform, ""), "image", page.GetComponent<Image>(), "_chapterId", chapter, "_movieId", movie);
            PageAnim(page);
            return page;
        }

        static GameObject InGame()
        {
            GameObject s = Screen("InGameUI");
            Transform t = s.transform;
            GameObject touch = Img("touchReceiver", t).gameObject;
            GameObject top = UI("topBar", t, typeof(CanvasGroup));
            Button pauseBtn = Btn("pauseBtn", top.transform);
            Text time = Txt("timeTxt", top.transform, "00:00"), collection = Txt("collectionTxt", top.transform, "");
            // Limited and unlimited lives are sibling objects: limitHeart holds heartTxt, and
            // unlimitHeart is the ∞ text. InGameUI receives both.
            GameObject limit = UI("limitHeart", top.transform), unlimit = Txt("unlimitHeart", top.transform, "∞").gameObject;
            Text heart = Txt("heartTxt", limit.transform, "");
            GameObject clockBox = UI("clockBtnContainer", t);
            Button clock = Btn("clockBtn", clockBox.transform);
            // Two children named disable and enable give the clock button its used and ready
            // looks.
            Txt("disable", clock.transform, "(clock used)", false);
            Txt("enable", clock.transform, "(clock)");
            Image clockMask = Img("clockMask", clock.transform);
            GameObject left = Txt("leftFlag", t, "(turns left)").gameObject;
            // left drives the flag. Left_in goes straight to Left_out if left is already off, and
            // otherwise to Left_idle, which leaves when left goes off. Left_out comes back in when
            // left is set again.
            Anim(left, "Left_in", "Left_idle~", "Left_out", "Left_in>Left_out@ !left", "Left_in>Left_idle@", "Left_idle>Left_out !left", "Left_out>Left_in left");
            GameObject rose = Img("roseAdd", t).gameObject;
            // Each play runs RosePlay once, and the clip falls back to RoseIdle at its end.
            Anim(rose, "RoseIdle~", "RosePlay", "RoseIdle>RosePlay ^play", "RosePlay>RoseIdle@");
            GameObject wait = Img("waitPanel", t).gameObject;
            Text name = Txt("nameTxt", wait.transform, ""), rose2 = Txt("targetRoseTxt", wait.transform, ""), time2 = Txt("targetTimeTxt", wait.transform, "");
            InOut(wait, "LevelStartIn", "LevelStartOut");
            GameObject pause = Img("pausePanel", t).gameObject;
            Button[] b = Btns(pause.transform, "levelBtn", "levelResume", "levelRestart");
            InOut(pause, "Pause2In", "Pause2Out");
            // These four parts get an AnimatorHelper, which sets their Animator's parameters and
            // calls back when a state's clip ends; the top bar and the clock get none.
            foreach (GameObject go in new[] { left, rose, wait, pause }) go.AddComponent<AnimatorHelper>();
            Add<InGameUI>(s, "collectionTxt", collection, "clockBtn", clock, "clockBtnMask", clockMask, "levelBtn", b[0], "levelResume", b[1],
                "levelRestart", b[2], "pauseBtn", pauseBtn, "limitHeart", limit, "leftFlag", RT(left), "nameTxt", name, "pausePanel", RT(pause), "heartTxt", heart,
                "timeTxt", time, "roseAdd", RT(rose), "targetRoseTxt", rose2, "targetTimeTxt", time2, "topBar", top.GetComponent<CanvasGroup>(),
                "touchReceiver", RT(touch), "unlimitHeart", unlimit, "waitPanel", RT(wait));
            return s;
        }

        static GameObject GameWin()
        {
            GameObject s = Screen("GameWinUI");
            Transform t = s.transform;
            var kv = new List<object>();
            // Each field is paired with an object of the same name, so every kv entry is the field
            // name followed by its text, button or image.
            foreach (string n in new[] { "ConditionText1", "ConditionText2", "ConditionText3", "StarNumText" }) kv.AddRange(new object[] { n, Txt(n, t, "") });
            foreach (string n in new[] { "LevelBtn", "RestartBtn", "NextBtn", "ShareBtn", "WeChatShareBtn", "WeiboShareBtn", "SystemShareBtn" })
                kv.AddRange(new object[] { n, Btn(n, t) });
            kv.AddRange(new object[] { "StarProgress", Img("StarProgress", t) });
            Add<GameWinUI>(s, kv.ToArray());
            // In, then each small star (a condition met) and the big star it earns, in the order GameWinUI sets them.
            string[] all = { "WinIn", "WinIdle", "WinSmallStar1", "Win1Star", "WinSmallStar2", "Win2Star", "WinSmallStar3", "Win3Star" };
            // Trace for conditions 1 and 3 met but not 2: WinIdle, WinSmallStar1, Win1Star, then
            // WinSmallStar3 because SmallStar2 is off, then Win2Star on Star2 with SmallStar2
            // still off. With all three met, the path runs through WinSmallStar2 and Win2Star to
            // Win3Star.
            var spec = new List<string>(all) { "WinOut", "WinIn>WinIdle@", "WinIdle>WinSmallStar1 SmallStar1", "WinSmallStar1>Win1Star Star1",
                "Win1Star>WinSmallStar2 SmallStar2", "Win1Star>WinSmallStar3 SmallStar3 !SmallStar2", "WinSmallStar2>Win2Star Star2",
                "Win2Star>WinSmallStar3 SmallStar3 SmallStar2", "WinSmallStar3>Win2Star Star2 !SmallStar2", "WinSmallStar3>Win3Star Star3" };
            // all must keep the plain state names for the Out transitions below, so only the
            // spec's copy of WinIdle gets the ~ mark.
            spec[1] = "WinIdle~";
            // Out leaves from each of the eight states, so the screen can close at whichever star
            // it stopped on.
            foreach (string st in all) spec.Add(st + ">WinOut Out");
            Anim(s, spec.ToArray());
            return s;
        }

        static GameObject GameOver()
        {
            GameObject s = Screen("GameOverUI");
            Transform t = s.transform;
            GameObject limit = UI("limitObj", t);
            // limitObj holds heartTxt for counted lives, and unlimitObj is the ∞ text.
            Text heart = Txt("heartTxt", limit.transform, ""), revive = Txt("reviveTxt", t, "Revive at the checkpoint?");
            Button[] b = Btns(t, "restartBtn", "reviveBtn", "levelSelectBtn", "shopBtn", "movieBtn", "offAdBtn");
            Add<GameOverUI>(s, "heartTxt", heart, "reviveTxt", revive, "restartBtn", b[0], "reviveBtn", b[1], "levelSelectBtn", b[2],
                "shopBtn", b[3], "movieBtn", b[4], "offAdBtn", b[5], "unlimitObj", Txt("unlimitObj", t, "∞").gameObject, "limitObj", limit);
            // OverType picks the variant; a revive (HeartReduce) plays the heart going, then the first variant's out.
            var spec = new List<string> { "GameOverStart", "GameOverHeartReduce" };
            // Variants 1 to 4 each get In, Idle and Out. With OverType = 3, GameOverStart goes to
            // GameOverIn3, then GameOverIdle3, and both Out and HeartReduce take it to
            // GameOverOut3. Only variant 1 sends HeartReduce to GameOverHeartReduce.
            for (int i = 1; i <= 4; i++)
            {
                spec.AddRange(new[] { "GameOverIn" + i, "GameOverIdle" + i + "~", "GameOverOut" + i, "GameOverStart>GameOverIn" + i + " OverType=" + i,
                    "GameOverIn" + i + ">GameOverIdle" + i + "@", "GameOverIdle" + i + ">GameOverOut" + i + " Out",
                    "GameOverIdle" + i + ">" + (i == 1 ? "GameOverHeartReduce" : "GameOverOut" + i) + " HeartReduce" });
            }
            // After the heart clip, the screen leaves through variant 1's out.
            spec.Add("GameOverHeartReduce>GameOverOut1@");
            Animator an = Anim(s, spec.ToArray());
            // Each variant's clip shows only what it offers: 1 revive, 2 the video and payment, 4 payment, all restart and level select.
            string[] shown = { "reviveBtn reviveTxt", "movieBtn shopBtn offAdBtn", "", "shopBtn offAdBtn" };
            // The revive text and all six buttons are listed; heartTxt and the life objects are
            // not, so the clip events leave them as they are.
            Add<ActiveCurves>(s, "objects", new[] { revive.gameObject, b[0].gameObject, b[1].gameObject, b[2].gameObject, b[3].gameObject, b[4].gameObject, b[5].gameObject });
            // Only the four GameOverIn clips get the event, and the name's last digit picks the
            // extra names. GameOverIn2 gives '2' - '1' = 1, so shown[1] shows the movie, shop and
            // offAd buttons besides restart and level select. GameOverIn3 adds nothing, and its
            // trailing space leaves an empty name that matches no object.
            foreach (AnimationClip clip in an.runtimeAnimatorController.animationClips)
                if (clip.name.StartsWith("GameOverIn"))
                    clip.AddEvent(new AnimationEvent { functionName = "ShowOnly", stringParameter = "restartBtn levelSelectBtn " + shown[clip.name[^1] - '1'] });
            return s;
        }

        static GameObject ClothesShop()
        {
            GameObject s = Screen("ClothesShopUI");
            Transform t = s.transform;
            GameObject page = UI("CoatPage", P, typeof(Image));
            Button[] b = Btns(t, "homeBtn", "selectBtn");
            // selectBtn carries a label, and its own Image is passed as buyImage next to the buy,
            // select and share sprites.
            Txt("label", b[1].transform, "");
            // lockObj holds the Star image, which carries priceTxt, and a NoStar text reading
            // (share).
            GameObject lockObj = Img("lockObj", t).gameObject;
            GameObject star = Img("Star", lockObj.transform).gameObject;
            Txt("NoStar", lockObj.transform, "(share)");
            Add<ClothesShopUI>(s, "homeBtn", b[0], "selectBtn", b[1], "nameTxt", Txt("nameTxt", t, ""), "descTxt", Txt("descTxt", t, ""),
                "priceTxt", Txt("priceTxt", star.transform, ""), "starTxt", Txt("starTxt", t, ""), "buyDescTxt", Txt("buyDescTxt", t, ""),
                "buyImage", b[1].GetComponent<Image>(), "buySprite", Asset<Sprite>("Buy"), "selectSprite", Asset<Sprite>("Select"),
                "shareSprite", Asset<Sprite>("Share"), "lockObj", lockObj, "pagePrefab", page, "pageScroll", Scroller(t));
            InOut(s, "ClothesShopIn", "ClothesShopOut");
            return s;
        }

        static GameObject Setting()
        {
            GameObject s = Screen("SettingUI");
            Transform t = s.transform;
            // queue goes into kv before the loop fills it. kv holds the same list, so SettingUI
            // still gets all seven slots in order.
            var queue = new List<Transform>();
            var kv = new List<object> { "homeBtn", Btn("homeBtn", t), "queue", queue };
            string[] names = { "iapBtn", "shareBtn", "soundBtn", "musicBtn", "movieBtn", "removeAdsBtn", "rateBtn" };
            for (int i = 0; i < names.Length; i++)
            {
                Transform slot = UI("slot" + (i + 1), t).transform;
                queue.Add(slot);
                kv.Add(names[i]);
                // soundBtn and musicBtn (i of 2 and 3) are Toggles and the rest are Buttons, each
                // inside its own slot. The object cast gives the two branches one type.
                kv.Add(i == 2 || i == 3 ? (object)UI(names[i], slot).AddComponent<Toggle>() : Btn(names[i], slot));
            }
            kv.AddRange(new object[] { "clearAllBtn", Btn("clearAllBtn", t), "deleteAllBtn", Btn("deleteAllBtn", t) });
            Add<SettingUI>(s, kv.ToArray());
            InOut(s, "SettingIn", "SettingOut");
            return s;
        }

        static GameObject Movie()
        {
            GameObject s = Screen("MovieUI");
            PageScroller scroll = Scroller(s.transform);
            // Movies 1-6: before chapters 1-4, after chapter 4, before chapter 5; the levels passed each needs.
            int[] chapter = { 1, 2, 3, 4, 4, 5 }, passed = { 0, 10, 20, 30, 40, 40 };
            // Movie i + 1 gets chapter[i]; for example, movie 5 is chapter 4, and MovieUI is given
            // 40 passed levels for it.
            for (int i = 0; i < 6; i++) MoviePage("movie" + (i + 1), scroll.content, chapter[i], i + 1);
            Add<MovieUI>(s, "_passedLvQty", passed, "homeBtn", Btn("homeBtn", s.transform), "pageScroll", scroll);
            InOut(s, "MovieIn", "MovieOut");
            return s;
        }

        static GameObject Story()
        {
            GameObject s = Screen("StoryUI");
            s.AddComponent<Image>();
            var sprites = new List<StorySprite>();
            // Six stories, each a picture whose three parts Next steps through, with three
            // textures registered under the paths StorySprite lists. For m = 2 and k = 3, the path
            // is Story/Movie2/3 and the texture is Movie2_3.
            for (int m = 1; m <= 6; m++)
            {
                GameObject pic = UI("Story" + m, P, typeof(Image));
                Anim(pic, "StoryPart1~", "StoryPart2~", "StoryPart3~", "StoryPart1>StoryPart2 ^Next", "StoryPart2>StoryPart3 ^Next");
                var list = new List<string>();
                for (int k = 1; k <= 3; k++)
                {
                    list.Add("Story/Movie" + m + "/" + k);
                    Resources.Register(list[k - 1], new Texture2D(1, 1) { name = "Movie" + m + "_" + k });
                }
                var sp = new StorySprite();
                // StorySprite is made with new rather than added to an object, so Set fills its
                // fields; StoryUI gets the six in movie order.
                Set(sp, "_list", list, "_prefab", pic, "_movieId", m);
                sprites.Add(sp);
            }
            Add<StoryUI>(s, "storyUITextObj", Txt("storyText", P, "").gameObject, "storyUIArrowObj", Txt("storyArrow", P, "▼").gameObject, "sprites", sprites);
            return s;
        }

        static GameObject NotificationBar()
        {
            GameObject w = Screen("NotificationBar");
            Add<NotificationBar>(w, "windowType", UIWindow.NotificationBar, "text", Txt("text", w.transform, ""), "image", Img("image", w.transform));
            // Out is reached only from In, and no state leads back to In.
            Anim(w, "NotificationBarIn:1", "NotificationBarOut", "NotificationBarIn>NotificationBarOut@");
            return w;
        }

        static GameObject OkWin(string name, UIWindow type, params string[] texts)
        {
            GameObject w = Screen(name);
            var txts = new Text[texts.Length];
            // texts[i] becomes text(i + 1), so OkWin(name, type, a, b) makes text1 showing a and
            // text2 showing b.
            for (int i = 0; i < texts.Length; i++) txts[i] = Txt("text" + (i + 1), w.transform, texts[i]);
            Button[] b = Btns(w.transform, "okBtn", "cancelBtn");
            // animationInName and animationOutName must stay equal to the names InOut gets on the
            // next line.
            Add<OkWindow>(w, "windowType", type, "okBtn", b[0], "cancelBtn", b[1], "texts", txts, "animationInName", "OkWindowIn", "animationOutName", "OkWindowOut");
            InOut(w, "OkWindowIn", "OkWindowOut");
            return w;
        }

        static GameObject Tutorial()
        {
            GameObject w = Screen("TutorialWindow");
            GameObject area = Img("touchArea", w.transform).gameObject;
            GameObject box = UI("container", w.transform);
            InOut(w, "TutorialIn", "TutorialEnd");
            // closeWhenBackTapped is set false here, as for the loading window, and the
            // AnimatorHelper sits on the window beside the InOut animator.
            Add<TutorialWindow>(w, "windowType", UIWindow.Tutorial, "closeWhenBackTapped", false, "animatorHelper", w.AddComponent<AnimatorHelper>(),
                "container", RT(box), "touchArea", area, "text", Txt("text", box.transform, ""));
            return w;
        }

        static GameObject Loading()
        {
            GameObject w = Screen("LoadingWindow");
            Image percent = Img("percentImage", w.transform);
            // While this window is open, GameManager passes LevelLoader's percent to it every
            // frame; percentImage wears the LoadingPercent material.
            percent.material = Mat("LoadingPercent");
            Add<LoadingWindow>(w, "windowType", UIWindow.Loading, "closeWhenBackTapped", false, "percentImage", percent);
            InOut(w, "LoadingIn", "LoadingOut", "close");
            return w;
        }
    }

    /// The active curves of a screen's clips: a clip event at the clip's start leaves only the named objects shown.
    class ActiveCurves : MonoBehaviour
    {
        /// <summary>
        /// Only these objects are switched by ShowOnly.
        /// </summary>
        public GameObject[] objects;

        /// <summary>
        /// An animation event calls this by name, so it may stay private. Each listed object is
        /// shown only if its exact name is among the space-separated names, and objects outside the
        /// list are never touched.
        /// </summary>
        void ShowOnly(string names)
        {
            string[] shown = names.Split(' ');
            foreach (GameObject o in objects) o.SetActive(Array.IndexOf(shown, o.name) >= 0);
        }
    }
}
