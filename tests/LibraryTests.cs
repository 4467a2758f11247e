/*
 * Runs the general-purpose library pieces on the simulated player: object pools and their
 * factories, main-thread dispatch, keyed events, an encryption round trip, JSON parsing and
 * writing, coroutines, quitting with an exit code and small extension helpers. The pool, coroutine
 * and quit tests first call App.Start, mostly with boot: false so only an empty app runs, then
 * drive frames through Player; the EventSet, Cryptography, JSON and extension-method tests need no
 * app. Pooled objects move between free and in use through Begin and End, and the pool tests check
 * which instance each request hands back.
 */
using System;
using System.Collections;
using System.Text;
using System.Threading;
using FactorySystem;
using I2;
using I2.Loc.SimpleJSON;
using NorveZo.Data.Content;
using NorveZo.UI.Content;
using Sirenix.Serialization;
using UnityEngine;
using Utils;
using Xunit;
using static NorveZo.Data.Content.ContentComponent;

namespace Tests
{
    /// <summary>The library parts.</summary>
    public class LibraryTests
    {
        /// <summary>
        /// Minimal pooled type with an empty property set, so the pool tests see only the pooling
        /// behaviour.
        /// </summary>
        public class Item : PooledObject<Item.Props>
        {
            public class Props : IPooledObjectProperties { }
        }

        /// <summary>
        /// Each call makes a new root object carrying an Item; it serves as the pool's template and
        /// is not handed out itself, as the first test checks.
        /// </summary>
        static Item Prefab() => App.Root("Item").AddComponent<Item>();

        [Fact]
        public void MarshallFactory_reuses_a_free_object_makes_a_new_one_when_none_is_free_and_drops_destroyed_ones()
        {
            App.Start(boot: false);
            var prefab = Prefab();
            // The first request clones the prefab; Begin marks the clone as in use, so the next
            // request has to make another one.
            var first = (Item)prefab.GetPooledObject();
            Assert.NotSame(prefab, first);
            first.Begin(new Item.Props());
            var second = (Item)MarshallFactory.GetObject(prefab);
            Assert.NotSame(first, second);
            // End frees the first object, so the next request hands that same instance back
            // instead of cloning.
            first.End();
            Assert.Same(first, prefab.GetPooledObject());
            // Destroying the freed object leaves a dead entry in the pool; with the second object
            // in use again, the pool has to skip the dead entry and clone a third.
            UnityEngine.Object.DestroyImmediate(first.gameObject);
            second.Begin(new Item.Props());
            var third = prefab.GetPooledObject();
            Assert.NotSame(first, third);
            Assert.NotSame(second, third);
        }

        [Fact]
        public void SingletonFactory_builds_from_its_asset_and_removes_an_invalid_prefab()
        {
            App.Start(boot: false);
            var broken = Prefab();
            // Registers prefabs for two content kinds, then destroys the ArtContent one so that
            // its entry is already invalid when first requested.
            Views.Factory((EContentComponent.TextContent, Prefab()), (EContentComponent.ArtContent, broken));
            UnityEngine.Object.DestroyImmediate(broken.gameObject);

            var made = ContentComponentFactory.GetObject(EContentComponent.TextContent);
            Assert.IsType<Item>(made);
            // A second request for the same kind is expected to return the very same object.
            Assert.Same(made, ContentComponentFactory.GetObject(EContentComponent.TextContent));
            // A destroyed prefab yields null, and its pool entry is removed rather than kept for
            // later calls.
            Assert.Null(ContentComponentFactory.GetObject(EContentComponent.ArtContent));
            Assert.False(ContentComponentFactory.Instance.Pools.ContainsKey(EContentComponent.ArtContent));
        }

        public enum Kind { Small }

        /// <summary>
        /// Hand-written stack-pooled behaviour whose End gives itself back to the factory that
        /// issued it; the test expects that return to set Free.
        /// </summary>
        public class Shot : MonoBehaviour, IStackPooledObject<Kind>
        {
            public Behaviour behaviour => this;
            public bool Free { get; set; }
            public Kind Type { get; set; }
            public IStackFactory<Kind> Factory { get; set; }
            public void Begin(IPooledObjectProperties properties) { }
            public void Execute() { }
            public void End() => Factory.Return(this);
        }

        /// <summary>
        /// The caller's own subclass, through which the static GetObject and Instance are resolved;
        /// the test registers it in Resources under its type name.
        /// </summary>
        public class Shots : SingletonStackFactory<Kind, Shots> { }

        [Fact]
        public void SingletonStackFactory_gets_returns_and_cleans_up_with_a_callers_subclass()
        {
            App.Start(boot: false);
            var factory = ScriptableObject.CreateInstance<Shots>();
            // The prefab table is a private field, so it is written by name; registering the asset
            // under the class name is what lets the singleton find it.
            Inspector.Set(factory, "prefabs", new System.Collections.Generic.Dictionary<Kind, IStackPooledObject<Kind>> { [Kind.Small] = App.Root().AddComponent<Shot>() });
            Resources.Add(nameof(Shots), factory);

            var a = Shots.GetObject(Kind.Small);
            var b = Shots.GetObject(Kind.Small);
            Assert.NotSame(a, b);
            Assert.False(a.Free);
            a.End();
            Assert.True(a.Free);
            Assert.Same(a, Shots.GetObject(Kind.Small));
            Assert.False(a.Free);
            // CleanupPools destroys the pooled instances, the one in use as well as the freed one;
            // Unity's overloaded == makes destroyed behaviours compare equal to null.
            Shots.Instance.CleanupPools();
            Assert.True(a.behaviour == null && b.behaviour == null);
        }

        [Fact]
        public void ThreadSync_runs_a_worker_threads_action_on_the_main_thread_in_a_later_frame()
        {
            App.Start();
            // An extra ThreadSync on a second object; the queued action still has to run on the
            // main thread.
            new GameObject("Duplicate").AddComponent<ThreadSync>();
            Player.Frame();
            int main = Environment.CurrentManagedThreadId, ranOn = 0;
            var worker = new Thread(() => ThreadSync.SyncMethod(() => ranOn = Environment.CurrentManagedThreadId));
            worker.Start();
            // Join makes sure the worker has queued the action; ranOn still being 0 shows it ran
            // neither on the worker nor at once.
            worker.Join();
            Assert.Equal(0, ranOn);
            // The queue is drained only on the next frame, on the thread that runs frames.
            Player.Frame();
            Assert.Equal(main, ranOn);
        }

        [Fact]
        public void EventSet_runs_handlers_per_key_and_drops_a_key_with_its_last_handler()
        {
            var set = new EventSet<string, int>();
            var sum = 0;
            Action<int> add = v => sum += v;
            set.Add("a", add);
            // The same handler is added twice under "a", so one Raise with 2 adds 4; raising "b",
            // which has no handlers, changes nothing.
            set.Add("a", add);
            set.Raise("a", 2);
            set.Raise("b", 100);
            Assert.Equal(4, sum);
            // One Remove leaves one copy, so Raise with 1 brings the sum to 5; the second Remove
            // drops the last copy and the key, and the final Raise adds nothing.
            set.Remove("a", add);
            set.Raise("a", 1);
            set.Remove("a", add);
            set.Raise("a", 1);
            Assert.Equal(5, sum);
        }

        [Fact]
        public void Cryptography_decrypts_what_it_encrypted()
        {
            // The input is longer than one block, so the round trip covers more than a single
            // block.
            var data = Encoding.UTF8.GetBytes("{\"m\":[3,7],\"p\":[12]} and more than one block");
            var encrypted = Cryptography.Encrypt(data);
            Assert.NotEqual(data, encrypted);
            Assert.Equal(data, Cryptography.Decrypt(encrypted));
        }

        [Fact]
        public void SimpleJSON_parses_and_writes_objects()
        {
            var node = JSON.Parse("{\"result\":17,\"name\":\"a\\\"b\",\"list\":[1,2]}");
            Assert.Equal(17, node["result"].AsInt);
            // A missing key reads as 0 instead of throwing.
            Assert.Equal(0, node["missing"].AsInt);
            // The writer quotes every value, numbers included, and puts a space after each comma,
            // while the escaped quote survives the round trip.
            Assert.Equal("{\"result\":\"17\", \"name\":\"a\\\"b\", \"list\":[\"1\", \"2\"]}", node.ToString());
        }

        [Fact]
        public void CoroutineManager_runs_a_coroutine_over_frames()
        {
            App.Start(boot: false);
            var steps = 0;
            IEnumerator Count() { while (true) { steps++; yield return null; } }
            // Start runs the coroutine up to its first yield at once, so steps is 1 before any
            // frame; each of the two frames then adds one.
            CoroutineManager.Start(Count());
            Assert.Equal(1, steps);
            Player.RunFrames(2);
            Assert.Equal(3, steps);
        }

        [Fact]
        public void ApplicationUtils_quit_with_an_exit_code()
        {
            App.Start(boot: false);
            // Quit with no argument is expected to leave exit code 0, while the MonoBehaviour's
            // Quit passes its own code through.
            ApplicationUtils.Quit();
            Assert.Equal(0, Player.ExitCode);
            App.Root().AddComponent<ApplicationUtilsMono>().Quit(3);
            Assert.Equal(3, Player.ExitCode);
        }

        [Fact]
        public void Utils_remap_and_index_range()
        {
            // 5 lies halfway through 0 to 10, so it maps to halfway through 10 to 20, which is 15.
            Assert.Equal(15f, 5f.Remap(0, 10, 10, 20));
            Assert.True(new[] { 1 }.IsIndexInRange(0));
            Assert.False(new[] { 1 }.IsIndexInRange(1));
            // A null array counts as out of range rather than throwing.
            Assert.False(((int[])null).IsIndexInRange(0));
        }
    }
}
