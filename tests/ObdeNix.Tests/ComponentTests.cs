/*
 * Play-mode tests for the project's components. Each test builds its objects in code, drives time
 * with EngineLoop.RunFrame or the pool's own Update, and checks names, hierarchy, active state and
 * destruction. Deferred destruction shows only after the next RunFrame, and edit-mode tests call
 * EngineLoop.ExitPlayMode first. TestSingleton and CountingSpawner override the hooks to count or
 * record their calls, so tests can assert how many ran and in what order.
 */
using ObdeNix.Spawning;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ObdeNix.Tests
{
    public class TestSingleton : BehaviourSingleton<TestSingleton>
    {
        public int inits;
        public int deinits;

        protected override void Init()
        {
            inits++;
        }

        protected override void Deinit()
        {
            deinits++;
        }
    }

    public class CountingSpawner : Spawner
    {
        /// <summary>
        /// Each hook appends a word, so a test reads the hook order as one string, for example "pre
        /// post unspawn(crate(Clone)) pre post ".
        /// </summary>
        public string calls = "";

        protected override void PreSpawn()
        {
            calls += "pre ";
        }

        protected override void PostSpawn()
        {
            calls += "post ";
        }

        protected override void OnUnspawn()
        {
            calls += "unspawn(" + SpawnedObject.name + ") ";
        }
    }

    public class ComponentTests : PlayModeTest
    {
        [Fact]
        public void FpsDisplay_WritesItsTextWhileEnabled()
        {
            GameObject obj = new GameObject("FPS");
            Text text = obj.AddComponent<Text>();
            obj.AddComponent<FpsDisplay>();

            // isEnabled is static and so shared by every test; the finally block turns it off even
            // when the assertion fails.
            FpsDisplay.isEnabled = true;
            try
            {
                for (int i = 0; i < 20; ++i)
                    EngineLoop.RunFrame(1f / 30f);
                Assert.Equal("29.99fps (00.00fps-33.75fps) 02ms", text.text);
            }
            finally
            {
                FpsDisplay.isEnabled = false;
            }

            for (int i = 0; i < 20; ++i)
                EngineLoop.RunFrame(1f / 30f);
            // Twenty more frames after disabling leave the text exactly as it was, so the display
            // writes nothing while isEnabled is false.
            Assert.Equal("29.99fps (00.00fps-33.75fps) 02ms", text.text);
        }

        [Fact]
        public void BehaviourSingleton_KeepsTheFirstInstance()
        {
            TestSingleton first = new GameObject("First").AddComponent<TestSingleton>();
            Assert.Same(first, TestSingleton.instance);
            Assert.True(first.isActiveInstance);

            using (LogCapture log = new LogCapture())
            {
                GameObject second = new GameObject("Second");
                TestSingleton duplicate = second.AddComponent<TestSingleton>();
                // The duplicate is removed during the frame with one error log, while its
                // GameObject stays and the first instance is kept.
                EngineLoop.RunFrame(0.1f);

                Assert.Equal(new[] { "Singleton TestSingleton already exists." }, log.messages);
                Assert.Equal(LogType.Error, log.types[0]);
                Assert.True(duplicate == null);
                Assert.True(second != null);
                Assert.Same(first, TestSingleton.instance);
            }

            first.enabled = false;
            first.enabled = true;
            // Init ran once on AddComponent and once on re-enable, giving 2; disabling ran Deinit
            // once.
            Assert.Equal(2, first.inits);
            Assert.Equal(1, first.deinits);

            Object.Destroy(first.gameObject);
            EngineLoop.RunFrame(0.1f);
            Assert.Null(TestSingleton.instance);
            // Destroying the object runs Deinit a second time at the end of the frame and clears
            // the instance.
            Assert.Equal(2, first.deinits);
        }

        [Fact]
        public void AutoCleanup_DestroysItsObjectsAtTheEndOfTheFrame()
        {
            GameObject owner = new GameObject("Level");
            GameObject debris = new GameObject("Debris");
            owner.AddComponent<AutoCleanup>().objects.Add(debris);

            Object.Destroy(owner);
            // Destroy is deferred, so the debris still exists until the frame ends, when it goes
            // along with its owner.
            Assert.True(debris != null);
            EngineLoop.RunFrame(0.1f);
            Assert.True(debris == null);
        }

        [Fact]
        public void AutoCleanup_DestroysImmediatelyInEditMode()
        {
            EngineLoop.ExitPlayMode();
            GameObject owner = new GameObject("Level");
            GameObject debris = new GameObject("Debris");
            owner.AddComponent<AutoCleanup>().objects.Add(debris);

            using (LogCapture log = new LogCapture())
            {
                Object.DestroyImmediate(owner);
                Assert.True(debris == null);
                // Object.Destroy logs an error outside play mode, so an empty log shows the
                // cleanup did not take that path.
                Assert.Empty(log.messages);
            }
        }

        private static ObjectPool MakePool(GameObject root)
        {
            GameObject prefab = new GameObject("Bullet");
            // A half turn about z, used later to check that a pull given only a position keeps the
            // prefab's rotation.
            prefab.transform.localRotation = new Quaternion(0, 0, 1, 0);
            new GameObject("Trail").transform.parent = prefab.transform;
            ObjectPool pool = new ObjectPool { maxAlivePerType = 2, sourcePrefab = prefab };
            // The second argument is the layer: the clones' children get layer 3 in the test
            // below, and two clones are made to match maxAlivePerType.
            pool.Init(root.transform, 3);
            return pool;
        }

        [Fact]
        public void ObjectPool_PullsAndReturnsClones()
        {
            GameObject root = new GameObject("Pool");
            ObjectPool pool = MakePool(root);
            Assert.Equal(2, root.transform.childCount);
            GameObject pooled = root.transform.GetChild(1).gameObject;
            // Clones are numbered from 0, so the one at child index 1 is "_1"; it is the clone the
            // first pull returns.
            Assert.Equal("PoolObject_Bullet(Clone)_1", pooled.name);
            Assert.Equal(3, pooled.transform.GetChild(0).gameObject.layer);
            Assert.False(pooled.activeSelf);

            GameObject bullet = pool.PullObject(new Vector3(1, 2, 3));
            Assert.Same(pooled, bullet);
            Assert.True(bullet.activeSelf);
            Assert.Equal(new Vector3(1, 2, 3), bullet.transform.localPosition);
            Assert.Equal(new Quaternion(0, 0, 1, 0), bullet.transform.localRotation);
            // instances holds only the pulled, live clones, so returning the bullet empties it.
            Assert.Single(pool.instances);

            pool.ReturnObject(bullet);
            Assert.False(bullet.activeSelf);
            Assert.Empty(pool.instances);
        }

        [Fact]
        public void ObjectPool_ReturnsExpiredObjectsAndRunsDry()
        {
            ObjectPool pool = MakePool(new GameObject("Pool"));
            GameObject shortLived = pool.PullObject(Vector3.zero, Quaternion.identity, 0.5f);
            GameObject kept = pool.PullObject(Vector3.zero);
            // Both clones are out and maxAlivePerType is 2, so a third pull gives null instead of
            // a new clone.
            Assert.Null(pool.PullObject(Vector3.zero));

            pool.Update(0.3f);
            Assert.Equal(2, pool.instances.Length);
            pool.Update(0.3f);
            Assert.Same(kept, pool.instances[0].gameObject);
            // After 0.3 s the 0.5 s clone is still out; after 0.6 s in all it is returned and
            // deactivated, leaving only the kept one.
            Assert.False(shortLived.activeSelf);
        }

        [Fact]
        public void ObjectPool_DeinitDestroysEveryClone()
        {
            GameObject root = new GameObject("Pool");
            ObjectPool pool = MakePool(root);
            pool.PullObject(Vector3.zero);

            pool.Deinit();
            EngineLoop.RunFrame(0.1f);
            // Deinit removes the pulled clone as well, but the children disappear only after the
            // frame runs.
            Assert.Equal(0, root.transform.childCount);
        }

        [Fact]
        public void ObjectPool_DoesNothingInEditMode()
        {
            EngineLoop.ExitPlayMode();
            GameObject root = new GameObject("Pool");
            ObjectPool pool = MakePool(root);

            Assert.Equal(0, root.transform.childCount);
            // In edit mode Init makes no clones and pulls give null.
            Assert.Null(pool.PullObject(Vector3.zero));
        }

        private static SpawnBank MakeBank()
        {
            SpawnBank bank = new GameObject("Bank").AddComponent<SpawnBank>();
            string[] keys = { "crate", "barrel", "chest" };
            for (int i = 0; i < keys.Length; ++i)
            {
                GameObject prefab = new GameObject(keys[i]);
                prefab.transform.localPosition = new Vector3(i + 1, 0, 0);
                prefab.transform.localScale = new Vector3(2, 2, 2);
                new GameObject("Lid").transform.parent = prefab.transform;
                // Crate and barrel get groups 0 and 1; chest gets -1 and so belongs to no group.
                bank.m_SpawnTable.Add(new SpawnBank.SpawnBankData { Prefab = prefab, Key = keys[i], GroupID = i == 2 ? -1 : i });
            }
            return bank;
        }

        [Fact]
        public void SpawnBank_SpawnsByKeyUnderTheParentOnItsLayer()
        {
            SpawnBank bank = MakeBank();
            GameObject parent = new GameObject("Parent");
            parent.layer = 4;

            GameObject crate = bank.Spawn("crate", parent);
            Assert.Equal("crate(Clone)", crate.name);
            Assert.Same(parent.transform, crate.transform.parent);
            Assert.Equal(4, crate.transform.GetChild(0).gameObject.layer);
            Assert.Equal(Vector3.zero, crate.transform.localPosition);
            // The clone is placed at the parent's origin although the prefab sat at (1, 0, 0), but
            // it keeps the prefab's scale of 2, and the parent's layer 4 reaches its child.
            Assert.Equal(new Vector3(2, 2, 2), crate.transform.localScale);

            // Passing true keeps the prefab's own position, so the barrel spawns at (2, 0, 0).
            Assert.Equal(new Vector3(2, 0, 0), bank.Spawn("barrel", null, true).transform.localPosition);
            Assert.Null(bank.Spawn("anvil"));
        }

        [Fact]
        public void SpawnBank_SpawnsRandomlyByGroupOrFromTheWholeTable()
        {
            SpawnBank bank = MakeBank();
            // Group 1 holds only the barrel, so the random pick is certain; group 5 has no entries
            // and gives null.
            Assert.Equal("barrel(Clone)", bank.SpawnRandom(1).name);
            Assert.Null(bank.SpawnRandom(5));
            // Group -1 draws from the whole table, so within 50 tries the ungrouped chest should
            // come up at least once.
            for (int i = 0; i < 50 && bank.SpawnRandom(-1).name != "chest(Clone)"; ++i)
                Assert.True(i < 49, "the whole table never gave the ungrouped entry");

            bank.m_SpawnTable.Clear();
            // An empty table gives null both for random spawns and for spawns by key.
            Assert.Null(bank.SpawnRandom(-1));
            Assert.Null(bank.Spawn("crate"));
        }

        [Fact]
        public void Spawner_AutoSpawnsByKeyInStart()
        {
            CountingSpawner spawner = new GameObject("Spawner").AddComponent<CountingSpawner>();
            spawner.m_SpawnBank = MakeBank();
            spawner.m_SpawnerKey = "crate";
            spawner.m_SpawnerGroup = 1;
            spawner.m_AutoSpawn = true;

            EngineLoop.RunFrame(0.1f);
            // The first frame runs Start, which spawns by key; the key is used although a group is
            // also set.
            Assert.Equal("crate(Clone)", spawner.SpawnedObject.name);

            spawner.m_SpawnerKey = "";
            Assert.True(spawner.Spawn());
            Assert.Equal("barrel(Clone)", spawner.SpawnedObject.name);
            // With the key empty, Spawn falls back to group 1 and gives the barrel; the old crate
            // is unspawned before the new PreSpawn.
            Assert.Equal("pre post unspawn(crate(Clone)) pre post ", spawner.calls);

            GameObject barrel = spawner.SpawnedObject;
            spawner.Unspawn();
            EngineLoop.RunFrame(0.1f);
            Assert.True(barrel == null);
            // Unspawn clears SpawnedObject at once, but the barrel itself goes only at the end of
            // the frame.
            Assert.Null(spawner.SpawnedObject);
        }

        [Fact]
        public void Spawner_WithoutABankSpawnsNothing()
        {
            CountingSpawner spawner = new GameObject("Spawner").AddComponent<CountingSpawner>();
            Assert.False(spawner.SpawnByKey("crate"));
            Assert.False(spawner.SpawnRandom());
            // Without a bank each attempt still runs PreSpawn, then returns false without
            // PostSpawn.
            Assert.Equal("pre pre ", spawner.calls);
        }

        [Fact]
        public void UnityHelper_SetsLayersAndDestroysForTheMode()
        {
            GameObject root = new GameObject("Root");
            GameObject child = new GameObject("Child");
            child.transform.parent = root.transform;
            new GameObject("Grandchild").transform.parent = child.transform;
            UnityHelper.SetLayerRecursive(root.transform, 7);
            // The layer reaches the grandchild, so the change walks the whole subtree.
            Assert.Equal(7, child.transform.GetChild(0).gameObject.layer);

            GameObject played = root;
            UnityHelper.SmartDestroy(ref played);
            Assert.Null(played);
            Assert.True(root != null);
            EngineLoop.RunFrame(0.1f);
            // In play mode SmartDestroy nulls the caller's reference at once but destroys the
            // object only after the frame.
            Assert.True(root == null);

            EngineLoop.ExitPlayMode();
            GameObject edited = new GameObject("Edited");
            GameObject reference = edited;
            UnityHelper.SmartDestroy(ref reference);
            // In edit mode the destruction is immediate, so another reference to the same object
            // already compares equal to null.
            Assert.True(edited == null);
        }
    }
}
