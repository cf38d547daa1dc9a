// The game's scene, built as the engine would load it: camera, event system, the managers with their serialized
// fields, and the prefabs (under an inactive root, so only their copies run).
using System;
using System.Collections.Generic;
using MrRight3D;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.B;

namespace Host
{
    static partial class Scene
    {
        /// Prefabs live here: inactive, so nothing in them wakes; Instantiate gives active copies.
        static Transform P;

        public static UIManager Build()
        {
            P = Go("Prefabs", null).transform;
            P.gameObject.SetActive(false);
            Levels.Register(P);

            var roots = new List<GameObject>();
            GameObject Root(string name, params Type[] comps)
            {
                var go = new GameObject(name);
                go.SetActive(false);
                foreach (Type t in comps) go.AddComponent(t);
                roots.Add(go);
                return go;
            }

            GameObject cam = Root("Main Camera", typeof(Camera), typeof(CameraController));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 10, -6);
            Root("EventSystem", typeof(EventSystem));

            var levels = new List<string>();
            for (int i = 1; i <= Levels.Count; i++) levels.Add("Level" + i);
            Add<GameManager>(Root("GameManager"), "levelList", levels, "chapterStarNeeds", new[] { 0, 25, 50, 75, 100 }, "staticAdPercent", 0.3f);

            GameObject sound = Root("SoundManager");
            var music = new List<AudioClip> { Asset<AudioClip>("UI"), Asset<AudioClip>("Level") };
            var sounds = new List<AudioClip>();
            for (int i = 0; i < 28; i++)
                sounds.Add(Asset<AudioClip>(Enum.IsDefined(typeof(SoundType), i) ? ((SoundType)i).ToString() : "Sound" + i));
            Add<SoundManager>(sound, "musicAudioSource", Go("Music", sound.transform, typeof(AudioSource)).GetComponent<AudioSource>(),
                "soundAudioSource", Go("Sound", sound.transform, typeof(AudioSource)).GetComponent<AudioSource>(),
                "loopAudioSource", Go("Loop", sound.transform, typeof(AudioSource)).GetComponent<AudioSource>(),
                "musicList", music, "soundList", sounds);

            Root("AdManager", typeof(AdManager));
            Coats(Root("CharacterManager"));
            Root("ShareManager", typeof(ShareManager));

            GameObject ui = Root("UIManager");
            GameObject Canvas(string n) { return UI(n, ui.transform, typeof(Canvas)); }
            GameObject back = Canvas("BackCanvas"), mid = Canvas("MidCanvas"), front = Canvas("FrontCanvas");
            // The front canvas holds the front screens only (UIManager clears it); the rest sits on the middle one.
            Transform panels = UI("Panels", mid.transform).transform, windows = UI("Windows", mid.transform).transform;
            GameObject mask = Img("TouchMask", mid.transform).gameObject;
            var fonts = new List<Font>();
            foreach (string lang in UIManager.FONT_LANG_ORDERS) fonts.Add(new Font("Font " + lang));
            // The back key acts on the last active screen of a list, so overlays come after what they cover (the snow,
            // which outlives the home screen, first; the story, shown over the gallery, last), the loading window last.
            GameObject[] panelPrefabs = { Snow(), Home(), SelectLevel(), ClothesShop(), Setting(), Movie(), InGame(), GameWin(), GameOver(), Story() };
            GameObject[] windowPrefabs = { NotificationBar(), OkWin("PaymentWindow", UIWindow.Payment, "Remove ads and get unlimited lives?"),
                OkWin("NewClothWindow", UIWindow.NewCloth, "", ""), OkWin("RateWindow", UIWindow.Rate, "Enjoying the game? Rate it!"),
                OkWin("PromotionWindow", UIWindow.Promotion), Tutorial(), Loading() };
            var themes = new ThemeData[2];
            for (int i = 0; i < 2; i++)
            {
                themes[i] = new ThemeData();
                Set(themes[i], "_name", (Theme)i, "_frontPrefabs", new GameObject[0], "_windowPrefabs", windowPrefabs,
                    "_panelPrefabs", panelPrefabs, "_backPrefab", Background(i == 0 ? "Background" : "ChristmasBackground"));
            }
            var uiCam = Go("UICamera", ui.transform, typeof(Camera)).GetComponent<Camera>();
            var uim = Add<UIManager>(ui, "frontCanvas", front.GetComponent<Canvas>(), "midCanvas", mid.GetComponent<Canvas>(),
                "backCanvas", back.GetComponent<Canvas>(), "panelContainer", panels, "windowContainer", windows, "uiCamera", uiCam,
                "_themeData", themes, "touchMask", mask, "fonts", fonts);

            foreach (GameObject r in roots) r.SetActive(true);
            return uim;
        }

        /// The coat stage (a display per coat, two cameras) and the coats with their player prefabs.
        static void Coats(GameObject cm)
        {
            GameObject stage = Go("CoatStage", cm.transform);
            stage.SetActive(false);
            var cams = new[] { Go("ShopCamera", stage.transform, typeof(Camera)).GetComponent<Camera>(),
                Go("UnlockCamera", stage.transform, typeof(Camera)).GetComponent<Camera>() };
            cams[0].transform.position = new Vector3(0, 1, -3);
            cams[1].transform.position = new Vector3(0, 1, -2);
            //               cid star life speed barrier bullet share  left
            object[,] spec = { { 1, 0, 0, 0f, false, false, false, false }, { 2, 3, 1, 0f, false, false, false, false },
                { 3, 9, 0, 0.5f, false, false, false, true }, { 4, 15, 0, 0f, false, true, false, false },
                { 5, -1, 0, -0.5f, false, false, true, false }, { 6, -1, 1, 0f, true, false, false, false } };
            var coats = new List<CoatData>();
            for (int i = 0; i < 6; i++)
            {
                int cid = (int)spec[i, 0];
                GameObject display = Go("Coat" + cid, stage.transform, typeof(SkinnedMeshRenderer));
                display.transform.position = new Vector3(i * 3.5f / 6, 0, 0);
                GameObject player = Go("Player" + cid, P);
                player.tag = Const.PlayerTag;
                Add<BoxCollider>(player, "size", new Vector3(0.5f, 1, 0.5f));
                Add<PlayerController>(player, "model", Go("model", player.transform, typeof(SkinnedMeshRenderer)),
                    "ballon", Go("ballon", player.transform), "shadow", Go("shadow", player.transform),
                    "rotateDirection", (bool)spec[i, 7] ? DirectionType.Left : DirectionType.Right);
                var coat = new CoatData();
                Set(coat, "_cid", cid, "_nameKey", "coat_name_" + cid, "_shareDescKey", "coat_share_" + cid, "_priceKey", "coat_price_" + cid,
                    "_purchaseKey", cid == 6 ? Const.CharacterPurchaseKeyPrefix + cid : "", "_star", spec[i, 1], "_additionLife", spec[i, 2],
                    "_additionSpeed", spec[i, 3], "_brokenBarrier", spec[i, 4], "_bulletTime", spec[i, 5], "_shareLock", spec[i, 6],
                    "_prefab", player, "_display", display.transform, "_render", display.GetComponent<SkinnedMeshRenderer>(),
                    "_availableMaterial", Mat("Coat" + cid), "_unavailableMaterial", Mat("CoatGrey"), "_icon", Asset<Sprite>("CoatIcon" + cid));
                coats.Add(coat);
            }
            Add<CharacterManager>(cm, "coatList", coats, "stage", stage, "cameras", cams);
        }

        static GameObject Background(string name)
        {
            GameObject bg = UI(name, P);
            Image back = Img("Bg", bg.transform);
            RectTransform content = RT(UI("content", bg.transform));
            var icons = new Image[4];
            for (int i = 0; i < 4; i++) icons[i] = Img("icon" + i, content);
            Add<Background>(bg, "content", content, "Bg", back, "icons", icons);
            return bg;
        }
    }
}
