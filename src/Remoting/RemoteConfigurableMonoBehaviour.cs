/*
 * After Odin deserializes a derived component, scans its fields for remote-variable attributes.
 * Each marked field is overwritten with the remote config value of the matching type. A field
 * keeps its serialized value while the config is unfetched or the key is missing, because that
 * value is passed in as the fallback. Values are pulled only here, so a fetch that completes later
 * is not applied until the next deserialization.
 */
using Sirenix.OdinInspector;
using System.Reflection;

namespace Remoting
{
    public class RemoteConfigurableMonoBehaviour
    : SerializedMonoBehaviour
    {
        protected override void OnAfterDeserialize()
        {
            base.OnAfterDeserialize();

            var type = GetType();
            // This call does not return private fields declared on a base class, so marked private
            // fields must be declared on the concrete type.
            var fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);

            foreach (var field in fields)
            {
                var att = field.GetCustomAttribute<RemoteVarAttribute>(true);
                // Each attribute kind needs a field of the matching type, because the stored value
                // is cast to it. Unmarked fields give a null attribute and reach default.
                switch (att)
                {
                    case RemoteBoolAttribute _:
                        // Starts from the field's value, so an unfetched config or missing key keeps it.
                        bool varBool = (bool)field.GetValue(this);
                        RemoteConfigUtility.GetBool(att.VarName, ref varBool);
                        field.SetValue(this, varBool);
                        break;
                    case RemoteFloatAttribute _:
                        var varFloat = (float)field.GetValue(this);
                        RemoteConfigUtility.GetFloat(att.VarName, ref varFloat);
                        field.SetValue(this, varFloat);
                        break;
                    case RemoteIntAttribute _:
                        var varInt = (int)field.GetValue(this);
                        RemoteConfigUtility.GetInt(att.VarName, ref varInt);
                        field.SetValue(this, varInt);
                        break;
                    case RemoteStringAttribute _:
                        string varString = (string)field.GetValue(this);
                        RemoteConfigUtility.GetString(att.VarName, ref varString);
                        field.SetValue(this, varString);
                        break;
                    default:
                        break;
                }
            }
        }
    } // RemoteConfigurableMonoBehaviour
} // Remoting
