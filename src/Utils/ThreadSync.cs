/*
 * Runs actions queued from any thread on Unity's main thread during LateUpdate. It also serves as
 * a persistent object for starting coroutines. One instance is created after the first scene loads
 * and survives scene changes, and later duplicates destroy themselves. IsInitialized gates both
 * queuing and running, and is cleared when the live instance is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

#pragma warning disable 420

namespace Utils
{
    public class ThreadSync
    : MonoBehaviour
    {
        static List<Action> syncMethods = new List<Action>();

        public static ThreadSync Instance;

        public static volatile bool IsInitialized;

        void Awake()
        {
            // The object is moved to the scene root because DontDestroyOnLoad applies only to root
            // objects.
            transform.SetParent(null);

            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            ConditionalInit();
        }

        void LateUpdate()
        {
            Synchronize();
        }

        void OnDestroy()
        {
            // A destroyed duplicate leaves the live instance's queue running.
            if (Instance == this)
                Shutdown();
        }

        [RuntimeInitializeOnLoadMethod()]
        public static void Initialize()
        {
            new GameObject("ThreadSync").AddComponent<ThreadSync>();
        }

        public static void SyncMethod(Action method)
        {
            if (!IsInitialized)
            {
                // An action queued before initialization is dropped, and the exception is logged
                // instead of thrown.
                Debug.LogException(new ThreadStateException("ThreadSync is not initialized!"));
                return;
            }

            ConditionalInit();

            lock (syncMethods)
            {
                syncMethods.Add(method);
            }
        }

        static void Synchronize()
        {
            if (!IsInitialized)
            {
                return;
            }

            List<Action> methodsToRun = null;
            // The queue is copied and cleared under the lock, then run outside it. Actions can
            // therefore queue more work without deadlocking, and that work runs next frame.
            lock (syncMethods)
            {
                methodsToRun = new List<Action>(syncMethods);
                syncMethods.Clear();
            }

            foreach (var method in methodsToRun)
            {
                // Null entries are skipped. An action that throws stops the rest of this batch,
                // which has already been removed from the queue.
                method?.Invoke();
            }
        }

        static void ConditionalInit()
        {
            if (syncMethods != null)
            {
                lock (syncMethods)
                {
                    if (syncMethods == null)
                    {
                        syncMethods = new List<Action>();
                    }
                }
            }

            IsInitialized = true;
        }

        static void Shutdown()
        {
            // Pending actions run once more before the queue is emptied.
            Synchronize();

            if (syncMethods != null)
            {
                lock (syncMethods)
                {
                    syncMethods.Clear();
                }
            }

            IsInitialized = false;
        }
    }
}
