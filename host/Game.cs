// The host's handle on a running game: builds the scene, turns typed commands into the input a phone would deliver
// (touches, swipes, the back key, app focus, dialog answers), runs frames until the screen is still, then prints it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using MrRight3D;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public class Game
    {
        /// Parts that cover the whole screen (what is drawn under them can't be touched); a plain `tap` lands on the top one.
        static readonly string[] FullScreen = { "touchArea", "waitPanel", "pausePanel", "touchReceiver", "StoryUI" };
        const int StillFrames = 30, MaxFrames = 600;
        const string Percent = "[log] Cur Load Percent";

        readonly StringWriter _out = new StringWriter();
        UIManager _ui;
        bool _quit;

        public bool Quit { get { return _quit || Engine.quitRequested; } }

        /// Builds the scene (one per process: the game's singletons are static) and runs it until it is still.
        public static Game Start()
        {
            var g = new Game();
            Console.SetOut(g._out);
            g._ui = Scene.Build();
            g.Settle();
            return g;
        }

        /// What the screen shows now (and what the stand-ins printed since the last call).
        public string Show() { return Print(null); }

        /// Runs one command line; returns what the screen and the stand-ins show after it.
        public string Run(string line)
        {
            string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string note = null;
            if (a.Length == 0) return "";
            try
            {
                note = Do(a[0], a.Length > 1 ? a[1] : null, a.Length > 2 ? a[2] : null);
            }
            catch (Exception e)
            {
                note = "error: " + e;
            }
            return Print(note);
        }

        string Do(string cmd, string arg, string arg2)
        {
            switch (cmd)
            {
                case "show": return null;
                case "quit": _quit = true; return null;
                case "wait":
                    float s = float.Parse(arg ?? "1", CultureInfo.InvariantCulture);
                    for (int i = 0; i < Math.Round(s / Engine.FrameTime) && !Quit; i++) Engine.Step();
                    return null;
                case "back": Input.QueueKeyDown(KeyCode.Escape); break;
                case "dialog":
                    if (!HEPlatform.HasPendingDialog) return "no dialog is waiting";
                    HEPlatform.AnswerDialog(int.Parse(arg ?? "1"));
                    break;
                case "app":
                    if (arg == "pause" || arg == "resume") Engine.ApplicationPause(arg == "pause");
                    else if (arg == "blur" || arg == "focus") Engine.ApplicationFocus(arg == "focus");
                    else return "app pause|resume|blur|focus";
                    break;
                case "click": case "tap": case "swipe":
                    if (_ui.touchMask.activeSelf) return "refused: touch is blocked (touch mask up)";
                    string r = Touch(cmd, arg, arg2);
                    if (r != null) return r;
                    break;
                default: return "commands: click NAME, tap [NAME], swipe left|right [NAME], back, wait S, dialog N, app pause|resume|blur|focus, show, quit";
            }
            Settle();
            return null;
        }

        string Touch(string cmd, string arg, string arg2)
        {
            if (cmd == "click")
            {
                Selectable sel = Find<Selectable>(c => c.name == arg).FirstOrDefault();
                if (sel == null) return "no button " + arg + " on screen";
                if (!sel.interactable) return arg + " is not interactable";
                Press(sel.gameObject);
                EventTrigger down = sel.GetComponent<EventTrigger>();
                if (down != null) down.OnPointerDown(new PointerEventData(EventSystem.current));
                if (sel is Toggle tg) tg.isOn = !tg.isOn;
                else ((Button)sel).onClick.Invoke();
                return null;
            }
            if (cmd == "tap")
            {
                EventTrigger tr = Find<EventTrigger>(c => arg == null ? FullScreen.Contains(c.name) : c.name == arg).FirstOrDefault();
                if (tr == null) return "nothing to tap" + (arg == null ? "" : " named " + arg);
                Press(null);
                tr.OnPointerDown(new PointerEventData(EventSystem.current) { position = new Vector2(360, 640) });
                return null;
            }
            if (arg != "left" && arg != "right") return "swipe left|right [NAME]";
            PageScroller ps = Find<PageScroller>(c => arg2 == null || c.name == arg2).FirstOrDefault();
            if (ps == null) return "nothing to swipe";
            ps.OnEndDrag(new PointerEventData(EventSystem.current) { pressPosition = new Vector2(360, 640), position = new Vector2(arg == "left" ? 60 : 660, 640) });
            return null;
        }

        /// A finger goes down: the event system selects what it pressed (a button) or nothing.
        static void Press(GameObject selected)
        {
            EventSystem.current.SetSelectedGameObject(selected);
            Input.QueueMouseDown(new Vector3(360, 640, 0));
        }

        /// Screens from the top: windows (last first), then panels (last first), then the background.
        List<GameObject> Screens()
        {
            var list = new List<GameObject>();
            foreach (Transform c in new[] { _ui.windowContainer, _ui.panelContainer, _ui.backCanvas.transform })
                for (int i = c.childCount - 1; i >= 0; i--)
                    if (c.GetChild(i).gameObject.activeSelf) list.Add(c.GetChild(i).gameObject);
            return list;
        }

        /// Components on screen, topmost screen first; in a page scroller only the page shown counts.
        IEnumerable<T> Find<T>(Func<T, bool> match) where T : Component
        {
            foreach (GameObject s in Screens())
            {
                var found = s.GetComponentsInChildren<T>().Where(c => Visible(c.transform) && Hittable(s, c.transform) && match(c)).ToList();
                if (typeof(T) == typeof(EventTrigger)) found.Reverse();
                foreach (T c in found) yield return c;
                // A screen covers what is below it (the notification bar is a strip, the snow has nothing to touch).
                if (s.name != "NotificationBar" && s.name != "SnowUI") yield break;
            }
        }

        /// Not under a full-screen part drawn later (above), nor in a group that lets touches through.
        static bool Hittable(GameObject screen, Transform t)
        {
            List<Transform> all = screen.GetComponentsInChildren<Transform>().ToList();
            int at = all.IndexOf(t);
            if (all.Skip(at + 1).Any(f => FullScreen.Contains(f.name))) return false;
            for (; t != null; t = t.parent)
                if (t.GetComponent<CanvasGroup>() is CanvasGroup g && !g.blocksRaycasts) return false;
            return true;
        }

        static bool Visible(Transform t)
        {
            for (; t.parent != null; t = t.parent)
            {
                PageScroller ps = t.parent.parent != null ? t.parent.parent.GetComponent<PageScroller>() : null;
                if (ps != null && ps.content == t.parent)
                    return ps.PageCount() > ps.CurrentIndex && ps.GetPage(ps.CurrentIndex) == t;
            }
            return true;
        }

        /// Runs frames until what is on screen has not changed for a while (or a cap is reached).
        void Settle()
        {
            string last = null;
            for (int n = 0, still = 0; n < MaxFrames && still < StillFrames && !Quit; n++)
            {
                Engine.Step();
                bool busy = WWW.pending > 0;
                if (busy) Thread.Sleep(5);
                string sig = Signature();
                still = sig == last && !busy && !sig.Contains("LoadingWindow") ? still + 1 : 0;
                last = sig;
            }
        }

        string Signature()
        {
            var sb = new StringBuilder();
            foreach (GameObject s in Screens())
            {
                sb.Append(s.name).Append(':');
                foreach (Animator an in s.GetComponentsInChildren<Animator>()) sb.Append(an.currentStateName).Append(',');
                foreach (Selectable b in s.GetComponentsInChildren<Selectable>()) sb.Append(b.name).Append(',');
            }
            return sb.Append(_ui.touchMask.activeSelf).Append(GameManager.Instance.gameStatus).Append(HEPlatform.HasPendingDialog).ToString();
        }

        string Print(string note)
        {
            var sb = new StringBuilder();
            if (note != null) sb.Append("! ").Append(note).Append('\n');
            string logs = _out.ToString();
            _out.GetStringBuilder().Clear();
            string prev = null, first = null;
            int rep = 0;
            var lines = new List<string>();
            foreach (string l in logs.Split('\n').Select(x => x.TrimEnd('\r')).Where(x => x.Length > 0))
            {
                // Repeats collapse into one line with a count; so does the loader's percent (each frame), first .. last.
                bool percent = l.StartsWith(Percent) && prev != null && prev.StartsWith(Percent);
                if (l == prev || percent)
                {
                    lines[lines.Count - 1] = (percent ? first + " .. " + l.Substring(Percent.Length + 1) : l) + " (x" + (++rep + 1) + ")";
                    prev = l;
                    continue;
                }
                prev = first = l;
                rep = 0;
                lines.Add(l);
            }
            List<GameObject> screens = Screens();
            sb.Append("screens: ").Append(string.Join(", ", screens.Select(s => s.name))).Append(_ui.touchMask.activeSelf ? " (touch blocked)" : "")
                .Append(", font: ").Append(_ui.currentFont.name).Append('\n');
            var clickable = new HashSet<Selectable>(Find<Selectable>(b => b.interactable));
            foreach (GameObject s in screens)
            {
                var texts = s.GetComponentsInChildren<Text>().Where(t => Visible(t.transform) && t.text.Length > 0).Select(t => t.text.Replace("\n", " / "));
                var buttons = s.GetComponentsInChildren<Selectable>().Where(clickable.Contains)
                    .Select(b => b is Toggle tg ? b.name + (tg.isOn ? "(on)" : "(off)") : b.name);
                var anims = s.GetComponentsInChildren<Animator>().Where(an => an.enabled && Visible(an.transform)).Select(an => an.currentStateName);
                var images = s.GetComponentsInChildren<Image>().Where(i => i.sprite != null && Visible(i.transform))
                    .Select(i => i.name + "=" + (i.sprite.texture != null ? i.sprite.texture.width + "x" + i.sprite.texture.height : i.sprite.name));
                sb.Append("  ").Append(s.name).Append(" [").Append(string.Join(" ", anims)).Append("]");
                if (texts.Any()) sb.Append(" texts: ").Append(string.Join(" | ", texts));
                if (buttons.Any()) sb.Append(" buttons: ").Append(string.Join(" ", buttons));
                if (images.Any()) sb.Append(" images: ").Append(string.Join(" ", images));
                sb.Append('\n');
            }
            if (screens.Any(s => s.name == "InGameUI" || s.name == "GameWinUI" || s.name == "GameOverUI")) World(sb);
            Stage(sb);
            foreach (string l in lines) sb.Append(l).Append('\n');
            return sb.ToString();
        }

        /// The level: the game state, the player and the checkpoints reached.
        static void World(StringBuilder sb)
        {
            GameManager gm = GameManager.Instance;
            PlayerController p = gm.curPlayerCtrl;
            if (p != null)
            {
                Vector3 v = p.transform.position;
                sb.AppendFormat(CultureInfo.InvariantCulture, "  game: {0} {1} player at ({2:0.0}, {3:0.0}) going {4}{5}{6}, lightmaps {7}\n", gm.gameStatus,
                    gm.levelData.name, v.x, v.z, p.curDirection, p.alive ? "" : " (dead)", p.inTransmission ? " (in portal)" : "", LightmapSettings.lightmaps.Length);
                foreach (CheckPoint cp in UnityEngine.Object.FindObjectsOfType<CheckPoint>().Where(c => c.triggered))
                    sb.Append("  checkpoint ").Append(cp.uniqueId).Append(" time ").Append(cp.timeText.text).Append(", barriers up: ")
                        .Append(cp.barriers.Count(b => b.activeSelf)).Append('\n');
            }
        }

        /// The coat stage, when shown, and the camera looking at it.
        static void Stage(StringBuilder sb)
        {
            CharacterManager cm = CharacterManager.Instance;
            if (cm.stage.activeSelf)
                foreach (Camera c in cm.cameras.Where(c => c.gameObject.activeSelf))
                    sb.AppendFormat(CultureInfo.InvariantCulture, "  coat stage: {0} at x {1:0.00}\n", c.name, c.transform.position.x);
        }
    }
}
