// The level prefabs, registered in Resources as "Levels/LevelN". One layout for all (seen from above, the player
// walks +z at 3 units/s): up the middle lane, a wall ahead; a tap turns it into a side lane, where a
// direction trigger sends it back down to a space-jump portal; from there a checkpoint, roses, an elevator portal
// and the level's end. Walls close the lanes, so a wrong turn (or a late one) dies; a late turn also costs the time star.
using MrRight3D;
using UnityEngine;
using static Host.B;

namespace Host
{
    static class Levels
    {
        public const int Count = 50;

        public static void Register(Transform prefabs)
        {
            for (int n = 1; n <= Count; n++)
            {
                Resources.Register("Levels/Level" + n, Build(n, prefabs));
                // The ground's lightmap 0 (a blank placeholder), where LevelLoader looks for it.
                Resources.Register("Levels/Level" + n + "/Lightmap-0_comp_light", new Texture2D(1, 1) { name = "Lightmap-0_comp_light" });
            }
        }

        static GameObject Box(string name, Transform parent, float x, float z, float sx, float sz, string tag = null)
        {
            GameObject go = Go(name, parent);
            go.transform.localPosition = new Vector3(x, 0, z);
            Add<BoxCollider>(go, "size", new Vector3(sx, 2, sz), "isTrigger", true);
            if (tag != null) go.tag = tag;
            return go;
        }

        static CheckPoint Check(Transform parent, string id, float x, float z, params GameObject[] barriers)
        {
            GameObject cp = Box(id, parent, x, z, 2, 0.5f);
            GameObject restart = Go("restart", cp.transform);
            GameObject text = Go("timeText", cp.transform, typeof(TextMesh));
            foreach (GameObject b in barriers) b.transform.SetParent(cp.transform, true);
            return Add<CheckPoint>(cp, "uniqueId", id, "resetartPoint", restart, "barriers", barriers, "timeText", text.GetComponent<TextMesh>());
        }

        static void Portal(Transform parent, string name, TransPortType type, Vector3 a, Vector3 b)
        {
            GameObject pair = Go(name, parent);
            foreach (var (n, at) in new[] { ("A", a), ("B", b) })
            {
                GameObject p = Box(n, pair.transform, at.x, at.z, n == "A" ? 6 : 1, 1);
                Add<TransportProtalTrigger>(p, "transPortType", type, "outDirection", DirectionType.Forward,
                    "transPortInDelay", type == TransPortType.HyperspaceJump ? 0.3f : 0f, "transPortOutDelay", type == TransPortType.HyperspaceJump ? 0.3f : 0f);
            }
        }

        static GameObject Build(int n, Transform prefabs)
        {
            GameObject root = Go("Level" + n, prefabs);
            Transform t = root.transform;
            LevelConfig config = Add<LevelConfig>(root, "life", 2 + n % 2, "starTime", 7f, "starCollection", n % 5 == 0 ? 1 : 0, "popRate", n % 5 == 2);
            Go("StartPoint", t);
            // Middle lane: a wall ahead, walls at the sides of the two side lanes.
            Box("wallAhead", t, 0, 4.75f, 7, 0.5f, "Obstacle");
            Box("wallLeft", t, -3.5f, 1.5f, 0.5f, 7, "Obstacle");
            Box("wallRight", t, 3.5f, 1.5f, 0.5f, 7, "Obstacle");
            if (n == 1) Add<TutorialTrigger>(Box("tutorial", t, 0, 3, 2, 0.5f), "tutorialKey", "101", "limitDirection", DirectionType.Forward);
            // Side lanes: down again (either way a coat turns) to the space jump.
            foreach (float x in new[] { -2f, 2f })
                Add<ChangeDirectionTrigger>(Box(x < 0 ? "turnBackLeft" : "turnBackRight", t, x, 2.75f, 0.5f, 3.5f), "direction", DirectionType.Back);
            Portal(t, "SpaceJump", TransPortType.HyperspaceJump, new Vector3(0, 0, -1.5f), new Vector3(20, 0, 0));
            // Second lane (x = 20): a checkpoint, then the elevator; third lane (x = 40): the end.
            Check(t, "L" + n + "_cp", 20, 1.5f, Box("barrierL", t, 19.55f, 0.4f, 0.8f, 0.4f, "Obstacle"), Box("barrierR", t, 20.45f, 0.4f, 0.8f, 0.4f, "Obstacle"));
            Portal(t, "Elevator", TransPortType.Elevator, new Vector3(20, 0, 6), new Vector3(40, 0, 0));
            foreach (float x in new[] { 18.5f, 21.5f, 38.5f, 41.5f }) Box("wall", t, x, 3, 0.5f, 8, "Obstacle");
            Check(t, CheckPoint.LEVEL_END, 40, 2);
            // The roses the level asks for: before the checkpoint every tenth level, else after it. On level 4 a prop on the
            // first lane reverses the turns.
            for (int i = 0; i < config.starCollection; i++) Add<Prop>(Box("rose", t, 20, (n % 10 == 0 ? 0.9f : 2.5f) + i, 1, 0.3f), "uniqueId", "L" + n + "_rose" + i);
            if (n == 4) Add<Prop>(Box("reverse", t, 0, 1, 1, 0.5f), "propType", PropType.Functional, "funcType", PropFuncType.ReverseRotateDir);
            // Scenery: a lightmapped ground, a fading glow, a moving cart and a zombie.
            GameObject ground = Go("ground", t, typeof(MeshRenderer), typeof(LightMapInfo));
            ground.GetComponent<MeshRenderer>().sharedMaterial = Mat("Ground");
            ground.GetComponent<LightMapInfo>().lightMapIndex = 0;
            GameObject glow = Go("glow", t, typeof(MeshRenderer));
            Material m = Mat("Glow");
            m.SetColor("_TintColor", Color.white);
            glow.GetComponent<MeshRenderer>().sharedMaterial = m;
            Add<TweenFade>(glow, "fadeMode", TweenFade.FadeMode.InOutLoop);
            GameObject cart = Go("cart", t);
            cart.transform.localPosition = new Vector3(-10, 0, 0);
            Add<MoveWithPath>(cart, "path", new[] { new Vector3(0, 0, 3), new Vector3(3, 0, 3) }, "loopType", MoveWithPath.LoopType.Loop);
            GameObject zombie = Box("zombie", t, 10, 10, 1, 1);
            zombie.GetComponent<BoxCollider>().isTrigger = false;
            zombie.AddComponent<Zombie>();
            return root;
        }
    }
}
