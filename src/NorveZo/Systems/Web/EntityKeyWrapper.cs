/*
 * Wraps a PlayFab entity ID in a value type, so keys from the Client and Groups model namespaces
 * can be compared and hashed by ID alone. Implicit conversions read Id from either EntityKey type.
 * Converting back to a Groups EntityKey always sets the group entity type, so the source key's
 * type is lost.
 */
using PlayFab.ClientModels;
using PlayFab.GroupsModels;

namespace NorveZo.Systems.Web {
    public struct EntityKeyWrapper {
        public readonly string ID;

        public EntityKeyWrapper(string id) {
            ID = id;
        }

        public override int GetHashCode() {
            // A default-constructed wrapper has a null ID, so hashing it throws a
            // NullReferenceException.
            return ID.GetHashCode();
        }

        public static bool operator ==(EntityKeyWrapper a, EntityKeyWrapper b) {
            return a.ID == b.ID;
        }

        public static bool operator !=(EntityKeyWrapper a, EntityKeyWrapper b) {
            return !(a == b);
        }

        public static implicit operator EntityKeyWrapper(PlayFab.ClientModels.EntityKey a) {
            return new EntityKeyWrapper(a.Id);
        }

        public static implicit operator PlayFab.GroupsModels.EntityKey(EntityKeyWrapper a) {
            return new PlayFab.GroupsModels.EntityKey {
                Id = a.ID,
                Type = PlayFabWebSystem.EntityKeyType.GROUP
            };
        }

        public static implicit operator EntityKeyWrapper(PlayFab.GroupsModels.EntityKey a) {
            return new EntityKeyWrapper(a.Id);
        }
    }
}
