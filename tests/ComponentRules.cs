// Component rules, each on objects of its own in the shared scene, driven frame by frame.
using System;
using System.Collections.Generic;
using System.Linq;
using MrRight3D;
using static MrRight3D.DirectionType;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class ComponentRules
    {
        /// <summary>
        /// Returns a new component on an object that was switched off before the component was
        /// added, so the caller can set fields and then activate it. The Shared.Game value is
        /// thrown away, so the read is there only for what getting it does. timeScale is set back
        /// to 1 because an earlier test may have changed it, and the frame timings these tests
        /// expect are unscaled.
        /// </summary>
        static T Sleeping<T>(out GameObject go) where T : Component
        {
            var _ = Shared.Game;
            Time.timeScale = 1;
            go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Counts Transforms whose names begin with the text, not only exact matches, across the
        /// whole scene. A count for "TLevel" therefore includes the registered prefab itself.
        /// </summary>
        static int Named(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith(name)); }

        /// <summary>
        /// Passes when the two points are less than 0.001 apart, which absorbs rounding from
        /// movement added frame by frame. Vector2 arguments are widened with z = 0.
        /// </summary>
        static void Near(Vector3 want, Vector3 got) { Assert.True((want - got).magnitude < 1e-3f, want + " != " + got); }

        [Fact]
        public void LevelLoaderAveragesTheRequestsAndCompletesOnce()
        {
            var _ = Shared.Game;
            var prefab = new GameObject("TLevel");
            Texture2D t1 = new Texture2D(1, 1), t4 = new Texture2D(1, 1);
            // The prefab and two lightmaps are registered under the level's path. Lightmaps 1 and
            // 4 are not consecutive numbers, and the check after loading expects them in the order
            // t1, t4.
            Resources.Register("Tests/TLevel", prefab);
            Resources.Register("Tests/TLevel/Lightmap-1_comp_light", t1);
            Resources.Register("Tests/TLevel/Lightmap-4_comp_light", t4);
            // LightmapSettings is global scene state, so the old array is kept here and put back
            // at the end.
            var old = LightmapSettings.lightmaps;
            var got = new List<GameObject>();
            // -1 marks a callback that never ran. Otherwise each variable holds how many
            // TLevel-named objects existed when that callback ran.
            int cleaned = 0, atCleanup = -1, atComplete = -1;
            // Load takes a completion callback that receives the loaded object and a cleanup
            // callback. Each callback records the TLevel count at its moment.
            LevelLoader.Instance.Load("Tests/TLevel", lv => { got.Add(lv); atComplete = Named("TLevel"); },
                () => { cleaned++; atCleanup = Named("TLevel"); });
            for (int k = 0; k < 4; k++)
            {
                Engine.Step();
                // After step k the loader reports k/4 (0, 0.25, 0.5, 0.75), compared to four
                // decimals, and completion has not fired yet.
                Assert.Equal(k / 4f, LevelLoader.Instance.percent, 4);
                Assert.Empty(got);
            }
            // Three more steps finish the load, seven steps in all.
            for (int k = 0; k < 3; k++) Engine.Step();
            Assert.Single(got);
            Assert.Equal(1, cleaned);
            // Completion sees exactly one more TLevel-named object than cleanup saw. So the new
            // copy appears after cleanup has run.
            Assert.Equal(atCleanup + 1, atComplete);
            Assert.Equal("TLevel", got[0].name);
            // Each loaded lightmap carries its texture as lightmapFar, ordered by the number in
            // its name.
            Assert.Equal(new[] { t1, t4 }, LightmapSettings.lightmaps.Select(d => d.lightmapFar));
            Object.DestroyImmediate(got[0]);

            // A missing prefab: null, no cleanup, lightmaps left alone.
            var sentinel = new LightmapData[0];
            // Assert.Same later proves the loader kept this very array, not an equal empty one it
            // made itself.
            LightmapSettings.lightmaps = sentinel;
            got.Clear();
            LevelLoader.Instance.Load("Tests/NoLevel", lv => got.Add(lv), () => cleaned++);
            // Six steps match the frames a found level needed before completing.
            for (int k = 0; k < 6; k++) Engine.Step();
            // Completion still fires exactly once, with null. The cleanup count stays at 1, so
            // cleanup did not run for the missing level.
            Assert.Equal(new GameObject[] { null }, got);
            Assert.Equal(1, cleaned);
            Assert.Same(sentinel, LightmapSettings.lightmaps);
            LightmapSettings.lightmaps = old;
            Object.DestroyImmediate(prefab);
        }

        /// <summary>
        /// Activation must hide every barrier and register the checkpoint under its id, so
        /// CheckPointByName finds it. The asserts check both before returning.
        /// </summary>
        static CheckPoint NewCheckPoint(string id, out GameObject go, params GameObject[] barriers)
        {
            CheckPoint cp = Sleeping<CheckPoint>(out go);
            cp.uniqueId = id;
            cp.barriers = barriers;
            cp.timeText = go.AddComponent<TextMesh>();
            go.SetActive(true);
            Assert.All(barriers, b => Assert.False(b.activeSelf));
            Assert.Same(cp, CheckPoint.CheckPointByName(id));
            return cp;
        }

        /// <summary>
        /// The path ends at (0, 0, 3). autoDestory keeps its spelling, and its value decides
        /// whether the direct reveal hides the object.
        /// </summary>
        static MoveWithPath Mover(GameObject b, bool autoDestroy)
        {
            var m = b.AddComponent<MoveWithPath>();
            m.path = new[] { new Vector3(1, 0, 0), new Vector3(0, 0, 3) };
            m.autoDestory = autoDestroy;
            return m;
        }

        [Fact]
        public void CheckPointRevealsBarriersOnceStaggeredOrDirectly()
        {
            var _ = Shared.Game;
            GameObject[] bs = Enumerable.Range(0, 3).Select(i => new GameObject("B" + i)).ToArray();
            CheckPoint cp = NewCheckPoint("t-cp1", out GameObject go, bs);
            // barrierShowTick is the wait between one barrier and the next.
            cp.barrierShowTick = 0.04f;
            Engine.Step();
            // The time text is set at once, but no barrier shows until the next step.
            cp.BarriersAppear("12s");
            Assert.Equal("12s", cp.timeText.text);
            Assert.False(bs[0].activeSelf);
            // 0.04 s is the third frame after the last one.
            int[] shown = { 1, 1, 1, 2, 2, 2, 3, 3 };
            foreach (int n in shown)
            {
                Engine.Step();
                // Barrier i is active exactly when i < n. The first shows on step 1, the second on
                // step 4 and the third on step 7, and then the count stays at 3.
                for (int i = 0; i < bs.Length; i++) Assert.Equal(i < n, bs[i].activeSelf);
            }
            // One barrier is hidden again, and both reveal calls are made. The text stays "12s"
            // and the barrier stays hidden, so a checkpoint reveals once, and a staggered reveal
            // also blocks the direct one.
            bs[0].SetActive(false);
            cp.BarriersAppear("99s");
            cp.BarriersAppearDirectly("99s");
            Engine.Step();
            Assert.Equal("12s", cp.timeText.text);
            Assert.False(bs[0].activeSelf);

            // Directly: end states at once; a self-destroying one-time mover stays hidden.
            GameObject plain = new GameObject("P"), gone = new GameObject("G"), moved = new GameObject("M");
            Mover(gone, true);
            MoveWithPath m = Mover(moved, false);
            // The expected end (5, 0, 3) is this start plus the last path point (0, 0, 3). So the
            // direct reveal places the object at its path's end, counted from where it stood.
            moved.transform.position = new Vector3(5, 0, 0);
            CheckPoint cp2 = NewCheckPoint("t-cp2", out GameObject go2, plain, gone, moved);
            cp2.BarriersAppearDirectly("7s");
            Assert.True(plain.activeSelf);
            // The mover built with autoDestroy true leaves its barrier hidden instead of showing
            // it.
            Assert.False(gone.activeSelf);
            Assert.True(moved.activeSelf);
            Near(new Vector3(5, 0, 3), moved.transform.position);
            // The mover of the moved barrier is switched off, so it cannot walk the path a second
            // time.
            Assert.False(m.enabled);
            Assert.Equal("7s", cp2.timeText.text);
            CheckPoint.ResetCheckPointList();
            // With ?? both lookups must return null, so the reset forgot both ids.
            Assert.Null(CheckPoint.CheckPointByName("t-cp1") ?? CheckPoint.CheckPointByName("t-cp2"));
            foreach (GameObject o in bs.Concat(new[] { go, go2, plain, gone, moved })) Object.DestroyImmediate(o);
        }

        /// <summary>
        /// A trigger box at local x on the given parent. TransportProtalTrigger keeps its spelling.
        /// </summary>
        static TransportProtalTrigger Pad(Transform parent, string name, float x)
        {
            var go = new GameObject(name);
            go.transform.parent = parent;
            go.transform.localPosition = new Vector3(x, 0, 0);
            go.AddComponent<BoxCollider>().isTrigger = true;
            return go.AddComponent<TransportProtalTrigger>();
        }

        /// Walks a player from A + start into A; where it is, from B, on the frame it lands.
        static Vector3 Walk(bool center, DirectionType outDir, DirectionType walk, Vector3 start, out PlayerController pc)
        {
            // The root sits at x 1000, so pad A is at x 1000 and pad B at x 1010.
            var root = new GameObject("Portals");
            root.transform.position = new Vector3(1000, 0, 1000);
            TransportProtalTrigger a = Pad(root.transform, "A", 0), b = Pad(root.transform, "B", 10);
            a.outFromCenter = b.outFromCenter = center;
            b.outDirection = outDir;
            // The player is a copy of the first coat's prefab.
            pc = Object.Instantiate(CharacterManager.Instance.coatList[0].prefab).GetComponent<PlayerController>();
            pc.curDirection = walk;
            pc.transform.position = a.transform.position + start;
            // A walk of at most 60 steps covers 3 units at the per-frame step used below, so x can
            // pass 1005 only by being moved to B. The loop stops on the first frame it does, and
            // 60 steps is the upper bound.
            for (int k = 0; k < 60 && pc.transform.position.x < 1005; k++) Engine.Step();
            // The result is the offset from pad B, measured before the objects are destroyed.
            Vector3 at = pc.transform.position - b.transform.position;
            Object.DestroyImmediate(pc.gameObject);
            Object.DestroyImmediate(root);
            return at;
        }

        [Fact]
        public void PortalLandingKeepsTheOffsetAcrossTheTravelOnly()
        {
            var _ = Shared.Game;
            Time.timeScale = 1;
            // gameStatus is shared by all tests, so the old value is restored in finally even when
            // an assertion fails.
            GameStatusType status = GameManager.Instance.gameStatus;
            GameManager.Instance.gameStatus = GameStatusType.STARTED;
            // It lands, then walks that frame's step.
            const float step = 3f / 60;
            // The start is south of A and 0.3 to its side.
            var south = new Vector3(0.3f, 0.5f, -1.5f);
            try
            {
                // Walking forward with no out direction, the player keeps the x offset 0.3 and the
                // height 0.5. The z offset along the travel is dropped, and z ends at one frame's
                // step.
                Near(new Vector3(0.3f, 0.5f, step), Walk(false, None, Forward, south, out PlayerController pc));
                // Walking right, the side offset z -0.2 is kept, and x becomes one step.
                Near(new Vector3(step, 0.5f, -0.2f), Walk(false, None, Right, new Vector3(-1.5f, 0.5f, -0.2f), out pc));
                // With outFromCenter set, the side offset is dropped too, and the player leaves
                // from B's centre line.
                Near(new Vector3(0, 0.5f, step), Walk(true, None, Forward, south, out pc));
                // With an out direction of Left, the player lands facing left and walks one step
                // toward -x, whatever direction it came in with.
                Near(new Vector3(-step, 0.5f, 0), Walk(false, Left, Forward, south, out pc));
                Assert.Equal(Left, pc.curDirection);
            }
            finally { GameManager.Instance.gameStatus = status; }
        }

        [Fact]
        public void ZombieIsSealedOnlyWithItsWholeFootprintInside()
        {
            Zombie z = Sleeping<Zombie>(out GameObject go);
            // A 2-unit box at (20, 50, 0) covers x 19 to 21 and z -1 to 1.
            go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            go.transform.position = new Vector3(20, 50, 0);
            go.SetActive(true);
            int calls = 0;
            // Two callbacks are added, worth 1 and 10, so the total shows which ran and how often.
            z.AddCallBack(() => calls++);
            z.AddCallBack(() => calls += 10);
            Engine.Step();
            // min.y is above max.y, and both are far from 50. The true result further down shows
            // only x and z are compared with the footprint.
            Vector3 min = new Vector3(19, 60, -1), max = new Vector3(21, -60, 1);
            foreach (Vector3 d in new[] { new Vector3(1, 0, 0), new Vector3(0, 0, 1) })
            {
                // Pulling either x or z in by half a unit, on either side, leaves part of the
                // footprint outside, and the result is false.
                Assert.False(z.CheckSealedArea(min + d * 0.5f, max));
                Assert.False(z.CheckSealedArea(min, max - d * 0.5f));
            }
            Assert.Equal(0, calls);
            Assert.True(z.CheckSealedArea(min, max));
            // 11 is 1 + 10: both callbacks ran once each on the first sealing.
            Assert.Equal(11, calls);
            // The object still exists right after sealing and is gone after the next step.
            Assert.True(go);
            Engine.Step();
            Assert.False(go);
        }

        /// <summary>
        /// Each background starts with content at (9, 19.5) and speed (100, 50), and differs only
        /// in OffsetDistance.
        /// </summary>
        static Background NewBackground(Vector2 offset, out Image icon)
        {
            Background bg = Sleeping<Background>(out GameObject go);
            bg.content = (RectTransform)new GameObject("c", typeof(RectTransform)).transform;
            bg.content.anchoredPosition = new Vector2(9, 19.5f);
            bg.Bg = new GameObject("b").AddComponent<Image>();
            icon = new GameObject("i").AddComponent<Image>();
            bg.icons = new[] { icon };
            bg.OffsetDistance = offset;
            bg.speed = new Vector2(100, 50);
            go.SetActive(true);
            return bg;
        }

        /// <summary>
        /// Steps until the content moves, so the checks that follow see the state right after one
        /// scroll update, however many frames it took.
        /// </summary>
        static void Fixed(Background probe)
        {
            Vector2 p = probe.content.anchoredPosition;
            while (probe.content.anchoredPosition == p) Engine.Step();
        }

        static readonly Color Red = new Color(1, 0, 0), Blue = new Color(0, 0, 1), Green = new Color(0, 1, 0);

        [Fact]
        public void BackgroundScrollsWrapsAndFadesColours()
        {
            Background both = NewBackground(new Vector2(10, 20), out Image icon), noX = NewBackground(new Vector2(0, 8), out _),
                noY = NewBackground(new Vector2(10, 0), out _), none = NewBackground(Vector2.zero, out _);
            Fixed(both);
            // (9, 19.5) + 0.02 * (100, 50) = (11, 20.5), past |OffsetDistance|.
            Near(new Vector2(1, 0.5f), both.content.anchoredPosition);
            Near(new Vector2(11, 4.5f), noX.content.anchoredPosition);
            Near(new Vector2(1, 20.5f), noY.content.anchoredPosition);
            Near(new Vector2(9, 19.5f), none.content.anchoredPosition);
            both.content.anchoredPosition = new Vector2(9, 18);
            Fixed(both);
            // (9, 18) moves to (11, 19). y stays under 20, and x stays at 11 even though it passed
            // 10. So with both distances set, x alone does not wrap.
            Near(new Vector2(11, 19), both.content.anchoredPosition);

            both.ChangeColor(Red, Blue);
            // Without a duration, both colours change within one step.
            Engine.Step();
            Assert.Equal(Red, icon.color);
            Assert.Equal(Blue, both.Bg.color);
            // With 0.1 s and one fifth of the way per update, step k reaches k/5.
            both.ChangeColor(Green, Color.white, 0.1f);
            for (int k = 1; k <= 5; k++)
            {
                Fixed(both);
                // A second ChangeColor during the fade does not restart or slow it. Steps 3 to 5
                // still expect k/5.
                if (k == 2) both.ChangeColor(Green, Color.white, 1f);
                // The printed forms are compared, so differences below the print precision do not
                // fail the test.
                Assert.Equal(Color.Lerp(Red, Green, k / 5f) + "" + Color.Lerp(Blue, Color.white, k / 5f), icon.color + "" + both.Bg.color);
            }
            Assert.Equal(Green, icon.color);
            foreach (Background b in new[] { both, noX, noY, none })
                foreach (Component c in new Component[] { b.content, b.Bg, b.icons[0], b }) Object.DestroyImmediate(c.gameObject);
        }

        static TweenFade Fade(TweenFade.FadeMode mode, out Material orig, List<string> log)
        {
            // The original material has tint alpha 0.9. After a 0.1 s delay, the fade runs
            // linearly between 0.1 and 0.5.
            TweenFade f = Sleeping<TweenFade>(out GameObject go);
            orig = new Material("m");
            orig.SetColor("_TintColor", new Color(1, 1, 1, 0.9f));
            go.AddComponent<MeshRenderer>().sharedMaterial = orig;
            f.fadeMode = mode;
            f.ease = DG.Tweening.Ease.Linear;
            f.startDelay = 0.1f;
            f.alphaMinValue = 0.1f;
            f.alphaMaxValue = 0.5f;
            // Each callback logs the mode and its own number, so the log shows both order and
            // count.
            f.AddCallBack(t => log.Add(t.fadeMode + "1"));
            f.AddCallBack(t => log.Add(t.fadeMode + "2"));
            go.SetActive(true);
            return f;
        }

        /// <summary>
        /// Reads the tint alpha of the material the renderer holds now.
        /// </summary>
        static float Alpha(TweenFade f) { return f.GetComponent<Renderer>().sharedMaterial.GetColor("_TintColor").a; }

        [Fact]
        public void TweenFadeRunsEachModeOnACopy()
        {
            var log = new List<string>();
            TweenFade fin = Fade(TweenFade.FadeMode.FadeIn, out Material orig, log), fout = Fade(TweenFade.FadeMode.FadeOut, out _, log),
                loop = Fade(TweenFade.FadeMode.InOutLoop, out _, log);
            // Delay 0.1 s, then 0.4 alpha at speed 1: 0.4 s down or up (frame 30); the loop is back up by frame 54.
            var at = new Dictionary<int, float[]> { { 1, new[] { 0.1f, 0.5f, 0.5f } }, { 18, new[] { 0.3f, 0.3f, 0.3f } },
                { 48, new[] { 0.5f, 0.1f, 0.4f } } };
            for (int frame = 1; frame <= 70; frame++)
            {
                Engine.Step();
                if (frame == 29) Assert.Empty(log);
                // The one-way fades have called both of their callbacks by frame 31 but not at 29.
                // The order across objects is not fixed, so the log is sorted.
                if (frame == 31) Assert.Equal(new[] { "FadeIn1", "FadeIn2", "FadeOut1", "FadeOut2" }, log.OrderBy(s => s));
                if (at.TryGetValue(frame, out float[] a))
                    Assert.Equal(a, new[] { fin, fout, loop }.Select(f => (float)Math.Round(Alpha(f), 2)));
            }
            // The loop never calls back, so the count stays at 4.
            Assert.Equal(4, log.Count);
            // The original is still at 0.9, so every mode faded a copy.
            Assert.Equal(0.9f, orig.GetColor("_TintColor").a);
            // Each copy goes with its object; the original stays.
            Material[] copies = new[] { fin, fout, loop }.Select(f => f.GetComponent<Renderer>().sharedMaterial).ToArray();
            foreach (TweenFade f in new[] { fin, fout, loop }) Object.DestroyImmediate(f.gameObject);
            Engine.Step();
            // The copies compare equal to null once their objects are destroyed and a step has
            // passed.
            Assert.All(copies, c => Assert.True(c == null));
            Assert.True(orig != null);
        }

        [Fact]
        public void AWindowWithoutAnInAnimationBindsItsButtonsOnOpen()
        {
            OkWindow w = Sleeping<OkWindow>(out GameObject go);
            w.okBtn = go.AddComponent<Button>();
            int calls = 0;
            w.okBtnOnClick = () => calls++;
            go.SetActive(true);
            // Open follows activation. A single count shows the click callback is bound to okBtn
            // once across both.
            w.Open();
            w.okBtn.onClick.Invoke();
            Assert.Equal(1, calls);
            Object.DestroyImmediate(go);
        }

        /// <summary>
        /// Singleton&lt;Probe&gt; gives this test a type of its own with a separate Instance.
        /// </summary>
        class Probe : FensaTra.Singleton<Probe> { }

        [Fact]
        public void ASingletonDestroyedWhileTheGameRunsIsFoundAgain()
        {
            Probe placed = Sleeping<Probe>(out GameObject go);
            go.SetActive(true);
            Assert.Same(placed, Probe.Instance);
            Object.DestroyImmediate(go);
            // Once the placed object is destroyed, Instance returns a new object, not the
            // destroyed one.
            Probe again = Probe.Instance;
            Assert.True(again != null && again != placed);
            Object.DestroyImmediate(again.gameObject);
        }
    }
}
