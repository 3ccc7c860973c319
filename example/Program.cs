/*
 * Main first calls the ObdeNix helpers in edit mode and prints what they return. It then enters
 * play mode and builds a scene: an inactive Prefabs object holding Bullet and Crate templates, an
 * FPS label, two GameManager objects, a Level whose AutoCleanup lists Debris, a Gun whose
 * BulletGun pool gets Bullet as its source, a Spawner keyed to Crate's SpawnBank entry, two camera
 * objects and a Water renderer. After twenty frames of 1/30 s through EngineLoop it prints the
 * values left in rendering, prints the scene tree and leaves play mode.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using ObdeNix;
using ObdeNix.Colorization;
using ObdeNix.Spawning;
using ObdeNix.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ObdeNix.Example
{
    /// <summary>
    /// A game's own singleton.
    /// </summary>
    public class GameManager : BehaviourSingleton<GameManager>
    {
        /// <summary>
        /// Writes the host object's name to the log, so the output shows which GameManager object
        /// this ran on.
        /// </summary>
        protected override void Init()
        {
            Debug.Log("GameManager ready on " + name);
        }
    }

    /// <summary>
    /// Fires a pooled bullet every few frames and lets the pool run out the lifetimes.
    /// </summary>
    public class BulletGun : MonoBehaviour
    {
        /// <summary>
        /// Created with the component, so Main can set pool.sourcePrefab right after AddComponent
        /// and before Start calls Init in the first frame.
        /// </summary>
        public ObjectPool pool = new ObjectPool();
        /// <summary>
        /// Main finds this attribute and the label on spread by reflection and prints the range and
        /// the label text.
        /// </summary>
        [Clamp(0f, 1f)]
        [Info("Share of shots that go wide")]
        public float spread;
        /// <summary>
        /// Counts Update calls; it is never reset.
        /// </summary>
        private int m_Frame;

        private void Start()
        {
            // Start runs inside the first RunFrame, after Main has already given the pool its
            // source prefab.
            pool.Init(transform, 8);
        }

        private void Update()
        {
            // The pool is advanced by the frame's time before this frame's pull.
            pool.Update(Time.deltaTime);
            // The post-increment tests the old count, so the calls where m_Frame is 0, 5, 10 and
            // 15 fire. In Main's twenty frames these are frames 1, 6, 11 and 16, and the bullets
            // are placed at x = 1, 6, 11 and 16, the count after the increment.
            if (m_Frame++ % 5 == 0)
                pool.PullObject(new Vector3(m_Frame, 0, 0), null, 0.3f);
        }

        private void OnDestroy()
        {
            // Runs when the component is destroyed, so the pool is deinitialised along with its
            // gun.
            pool.Deinit();
        }
    }

    /// <summary>
    /// A game's palettes for day and night, with the same colour count.
    /// </summary>
    public class DayNightPalettes : PaletteSet
    {
        public DayNightPalettes(Palette day, Palette night)
        {
            // Day is stored at index 0 and night at index 1; Main reads the night palette by index
            // 1.
            m_Pallets = new[] { day, night };
        }
    }

    public static class Program
    {
        public static void Main()
        {
            Console.WriteLine("== Helpers");
            float hue, sat, val;
            ColorUtil.ColorToHsv(new Color(1f, 0.5f, 0f), out hue, out sat, out val);
            Console.WriteLine("RGB(1, 0.5, 0) to HSV: " + hue + ", " + sat + ", " + val + "; back: " + ColorUtil.HsvToColor(hue, sat, val));
            Console.WriteLine("Pack(0.5, 0.25) = " + VectorUtil.Pack(new Vector2(0.5f, 0.25f)));
            Vector2 hit;
            // The line through the origin along +x and the segment from (2, -1) to (2, 1) cross at
            // (2, 0).
            VectorUtil.VectorLineIntersection(Vector2.zero, new Vector2(1, 0), new Vector2(2, -1), new Vector2(2, 1), out hit);
            Console.WriteLine("Ray along +x meets (2, -1)-(2, 1) at " + hit.x + ", " + hit.y);
            // The upper 3x3 columns are (0, 2, 0), (-1, 0, 0) and (0, 0, 1): a quarter turn about
            // z with x stretched by 2, so the column lengths are 2, 1 and 1. The translation
            // column is (1, 2, 3).
            Matrix4x4 trs = new Matrix4x4 { m01 = -1, m10 = 2, m22 = 1, m03 = 1, m13 = 2, m23 = 3, m33 = 1 };
            Console.WriteLine("TRS matrix: position " + trs.GetPosition() + ", scale " + trs.GetScale());
            // diag(-1, -1, 1) is a half turn about z, which the quaternion (0, 0, 1, 0) or its
            // negation describes.
            Quaternion halfTurn = new Matrix4x4 { m00 = -1, m11 = -1, m22 = 1, m33 = 1 }.GetRotation();
            Console.WriteLine("Half turn about z as a quaternion: " + halfTurn.x + ", " + halfTurn.y + ", " + halfTurn.z + ", " + halfTurn.w);
            RandomFloat random = new RandomFloat(1);
            Console.WriteLine("RandomFloat: in [2, 3) " + random.NextFloatInRange(2f, 3f) + ", on the unit sphere " + random.OnUnitSphere());
            random.Debug_TestInternal();
            List<int> scores = new List<int> { 3, 8, 5 };
            // For 3, 8 and 5, the sum is 16, the first value above 4 is 8, and no value repeats.
            Console.WriteLine("Scores: sum " + scores.Sum(n => n) + ", first over 4 " + scores.FirstOrDefault(n => n > 4) + ", unique " + scores.IsUnique(n => n));
            NameHash hash = new NameHash { m_HashID = 17 };
            string encoded = SerializationUtil.ToEncodedString(hash);
            Console.WriteLine("NameHash through base64 (" + encoded.Length + " chars) equal: " + (SerializationUtil.FromEncodedString<NameHash>(encoded) == hash));
            Palette day = ScriptableObject.CreateInstance<Palette>();
            day.m_Colors = new[] { new Color32(255, 200, 0, 255) };
            Palette night = ScriptableObject.CreateInstance<Palette>();
            night.m_Colors = new[] { new Color32(0, 0, 90, 255) };
            // Each palette holds one colour. The night colour is (0, 0, 90), so its blue is 90.
            Console.WriteLine("Night palette colour 0 has blue " + new DayNightPalettes(day, night)[1][0].b);
            QuadNode quad = new QuadNode { m_Rect = new Rect(0, 0, 10, 10) };
            quad.Divide();
            // (5, 5) is the centre of the 10 by 10 rect, so it lies on the edges of any equal
            // split; the printed list shows how Contains treats those edges.
            Console.WriteLine("Point (5, 5) lies in quad children: " + string.Join(", ", Array.ConvertAll(quad.m_Children, c => c.Contains(new Vector2(5, 5)))));
            Group group = new Group();
            Console.WriteLine("A new Group holds " + group.group.Count + " objects");
            // spread carries [Clamp] and pool does not, so BulletGun itself yields one printed
            // line.
            foreach (FieldInfo field in typeof(BulletGun).GetFields())
            {
                ClampAttribute clamp = field.GetCustomAttribute<ClampAttribute>();
                LabelAttributeBase label = field.GetCustomAttribute<LabelAttributeBase>();
                if (clamp != null)
                    Console.WriteLine("Inspector: BulletGun." + field.Name + " clamped to " + clamp.minValue + ".." + clamp.maxValue + ", label \"" + label.m_Content.text + "\" in style " + label.m_Style.name);
            }

            Trace.Info("Trace outside the editor: a time-stamped console line");
            Trace.Warning("a warning, also on the console");
            Trace.Error("an error, through the engine's log");
            Trace.MethodInfo();
            // Only m_AssetPath is filled from the JSON; the object is built before play mode
            // begins.
            ResourceObject greeting = JsonUtility.FromJson<ResourceObject>("{ \"m_AssetPath\": \"Greeting\" }");
            Console.WriteLine("Resources " + greeting.Path + ": " + ((TextAsset)greeting.Load(typeof(TextAsset))).text.Trim());
            greeting.Unload();
            Console.WriteLine("Loaded after Unload: " + greeting.IsLoaded);

            Console.WriteLine("== Enter play mode");
            // EngineLoop sends messages to MonoBehaviours only in play mode or under
            // [ExecuteInEditMode], so the objects built after this call get Awake, Start and
            // Update.
            EngineLoop.EnterPlayMode();

            GameObject prefabs = new GameObject("Prefabs");
            // Because the parent is inactive, the templates under it are not active in the
            // hierarchy. Their scripts get no messages, and they serve only as sources for copies.
            prefabs.SetActive(false);
            GameObject bullet = Child("Bullet", prefabs);
            GameObject crate = Child("Crate", prefabs);
            // EngineLoop's clone copies local scale, so every spawned crate is twice the unit
            // size.
            crate.transform.localScale = new Vector3(2, 2, 2);

            GameObject fps = new GameObject("FPS");
            fps.AddComponent<Text>();
            fps.AddComponent<FpsDisplay>();
            FpsDisplay.isEnabled = true;

            // Two objects get the same singleton type, so the printed name shows which of the two
            // instance keeps.
            new GameObject("Game").AddComponent<GameManager>();
            new GameObject("Second Game").AddComponent<GameManager>();
            Console.WriteLine("GameManager.instance is on " + GameManager.instance.name);

            GameObject cleanup = new GameObject("Level");
            GameObject debris = new GameObject("Debris");
            // At frame 10 Main destroys Level. The check after frame 11 shows whether Debris went
            // with it.
            cleanup.AddComponent<AutoCleanup>().objects.Add(debris);

            GameObject gun = new GameObject("Gun");
            gun.AddComponent<BulletGun>().pool.sourcePrefab = bullet;

            SpawnBank bank = new GameObject("Spawn Bank").AddComponent<SpawnBank>();
            // The key "crate" matches the key the spawner is given below.
            bank.m_SpawnTable.Add(new SpawnBank.SpawnBankData { Prefab = crate, Key = "crate", GroupID = 0 });
            GameObject spawnPoint = new GameObject("Spawn Point");
            spawnPoint.layer = 5;
            Spawner spawner = spawnPoint.AddComponent<Spawner>();
            spawner.m_SpawnBank = bank;
            spawner.m_SpawnerKey = "crate";
            spawner.m_AutoSpawn = true;

            GameObject mainCamera = new GameObject("Main Camera");
            mainCamera.AddComponent<ShaderAspectTransfer>();
            mainCamera.transform.localPosition = new Vector3(0, 0, -10);
            Camera mapCamera = new GameObject("Map Camera").AddComponent<Camera>();
            mapCamera.transform.localPosition = new Vector3(100, 50, -10);
            mapCamera.orthographicSize = 10f;

            GameObject water = new GameObject("Water");
            // Water stays inactive while its materials and offset are set. EngineLoop.Activate
            // sends Awake and OnEnable only once the object becomes active, so RenderLayerOffset
            // sees both materials and offset 10.
            water.SetActive(false);
            water.AddComponent<MeshRenderer>().materials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) };
            JsonUtility.FromJsonOverwrite("{ \"m_LayerOffset\": 10 }", water.AddComponent<RenderLayerOffset>());
            water.SetActive(true);

            for (int frame = 1; frame <= 20; ++frame)
            {
                // The printed t is frame / 30. Time.timeSinceLevelLoad reaches the same value by
                // adding 1/30 each frame, up to float rounding.
                Console.WriteLine("== Frame " + frame + ", t = " + (frame / 30f).ToString("F3") + " s");
                EngineLoop.RunFrame(1f / 30f);
                Console.WriteLine("FPS text: " + fps.GetComponent<Text>().text);
                Console.WriteLine("Bullets alive: " + gun.GetComponent<BulletGun>().pool.instances.Length);
                if (frame == 10)
                {
                    Console.WriteLine("Destroying Level, whose AutoCleanup lists Debris");
                    // This runs after frame 10's RunFrame, so any deferred destroy is carried out
                    // at the end of frame 11's RunFrame, before the check.
                    UnityEngine.Object.Destroy(cleanup);
                }
                else if (frame == 11)
                {
                    // Comparing against null is how a destroyed engine object is detected here.
                    Console.WriteLine("Level and Debris gone: " + (cleanup == null && debris == null));
                }
            }

            Console.WriteLine("== Rendering");
            Console.WriteLine("Shader global RenderAspect = " + Shader.GetGlobalFloat("RenderAspect").ToString("F3"));
            Material[] waterMaterials = water.GetComponent<MeshRenderer>().materials;
            Console.WriteLine("Water render queues: " + waterMaterials[0].renderQueue + ", " + waterMaterials[1].renderQueue);
            SpaceTranslator translator = new SpaceTranslator { fromCamera = mainCamera.GetComponent<Camera>(), toCamera = mapCamera };
            Console.WriteLine("(1, 2, 0) seen by Main Camera is " + translator.Convert(new Vector3(1, 2, 0)) + " for Map Camera, at screen depth 3: " + translator.Convert(new Vector3(1, 2, 0), 3f));

            Console.WriteLine("== Scene");
            // sceneObjects also lists children, so only roots start a walk; otherwise children
            // would be printed again.
            foreach (GameObject obj in EngineLoop.sceneObjects)
            {
                if (obj.transform.parent == null)
                    PrintTree(obj.transform, "");
            }

            // Leaving play mode destroys every root object and its children.
            EngineLoop.ExitPlayMode();
        }

        private static GameObject Child(string name, GameObject parent)
        {
            GameObject child = new GameObject(name);
            // Parenting through the transform places the child under the given object in the
            // hierarchy that PrintTree walks.
            child.transform.parent = parent.transform;
            return child;
        }

        /// <summary>
        /// Prints depth first, indenting two spaces per level, with the active flag, layer and
        /// local transform of each object.
        /// </summary>
        private static void PrintTree(Transform node, string indent)
        {
            GameObject obj = node.gameObject;
            StringBuilder line = new StringBuilder(indent + obj.name);
            if (obj.activeSelf == false)
                line.Append(" (inactive)");
            line.Append(" layer " + obj.layer + " at " + node.localPosition + " scale " + node.localScale);
            Console.WriteLine(line);
            for (int i = 0; i < node.childCount; ++i)
                PrintTree(node.GetChild(i), indent + "  ");
        }
    }
}
