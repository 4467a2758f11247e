/*
 * Writes a batch of group data strings to PlayFab, then reports one outcome for the whole batch.
 * Execute queues one SetObjects request per modification through ThreadSync.SyncMethod. It then
 * blocks its calling thread, polling a countdown until every request has succeeded or failed. Each
 * success also updates the web system's stored modification and its Groups entry. At the end,
 * either ErrorCallback gets all collected error codes or OnFinish runs, and both are dispatched
 * through ThreadSync.
 */
using System.Collections.Generic;
using System.Threading;
using PlayFab;
using PlayFab.DataModels;
using PlayFab.GroupsModels;
using UnityEngine;
using Utils;

namespace NorveZo.Systems.Web {
    public class GroupObjectUpdater {
        public List<KeyValuePair<EntityKeyWrapper, string>> Modifications;
        public System.Action OnFinish;
        public System.Action<List<PlayFabErrorCode>> ErrorCallback;
        /// <summary>
        /// Counts the requests still awaiting a result; volatile so that the polling loop in
        /// Execute sees the decrements made by the callbacks.
        /// </summary>
        private volatile int _count;

        public GroupObjectUpdater(List<KeyValuePair<EntityKeyWrapper, string>> mods, System.Action onFinish,
            System.Action<List<PlayFabErrorCode>> errorCallback) {
            Modifications = mods;
            OnFinish = onFinish;
            ErrorCallback = errorCallback;
        }

        public void Execute() {
            // An empty list leaves the count at zero, so the wait loop is skipped and OnFinish is
            // dispatched at once.
            _count = Modifications.Count;
            List<PlayFabErrorCode> errors = new List<PlayFabErrorCode>();

            foreach (var modification in Modifications) {
                ThreadSync.SyncMethod(() => {
                    SetObjectsRequest request = new SetObjectsRequest {
                        Entity = new PlayFab.DataModels.EntityKey {
                            Id = modification.Key.ID,
                            Type = PlayFabWebSystem.EntityKeyType.GROUP
                        },
                        Objects = new List<SetObject> {
                            new SetObject {
                                ObjectName = PlayFabWebSystem.MODULE_DATA_KEY,
                                EscapedDataObject = modification.Value
                            }
                        }
                    };
                    
                    PlayFabDataAPI.SetObjects(request, result => {
                        // The group ID and the data are read back from the request echoed on the
                        // result, not from the captured modification.
                        SetObjectsRequest objRequest = (SetObjectsRequest)result.Request;
                        PlayFab.DataModels.EntityKey gid = objRequest.Entity;
                        PlayFab.GroupsModels.EntityKey entity = new PlayFab.GroupsModels.EntityKey {
                            Id = gid.Id,
                            Type = PlayFabWebSystem.EntityKeyType.GROUP
                        };

                        string data = objRequest.Objects[0].EscapedDataObject;
                        IWebSystem system = AppSystems.Instance.WebSystem;
                        system.SetGroupModification(entity, data);
                        // The entry is read, changed and written back, which assumes Groups
                        // already holds this group.
                        PlayFabWebSystem.GroupDataSet set = system.Groups[entity];
                        set.GroupData = data;
                        system.Groups[entity] = set;

                        _count--;
                        Debug.Log($"Completed update for {set.GroupID.ID}");
                    }, error => {
                        _count--;
                        errors.Add(error.Error);
                    });
                });
            }

            // Polls every 10 ms; a request whose callbacks never run keeps this loop waiting
            // indefinitely.
            while (_count > 0) {
                Thread.Sleep(10);
            }

            // A single failure sends the whole batch to ErrorCallback even if other writes
            // succeeded, and OnFinish is then not called.
            if (errors.Count > 0) {
                Debug.LogError("Completed with errors");
                foreach (var error in errors) {
                    Debug.Log(error.ToString());
                }
                
                ThreadSync.SyncMethod(() => ErrorCallback?.Invoke(errors));
            }
            else {
                Debug.Log("Completed updates");
                ThreadSync.SyncMethod(() => OnFinish?.Invoke());
            }
        }
    }
}
