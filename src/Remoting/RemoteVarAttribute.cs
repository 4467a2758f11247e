/*
 * Attributes that mark a field with the remote config key whose value should replace it. The
 * abstract base holds the key, and each subclass names the type the value is read as.
 */
using System;
using UnityEngine;

// Attribute used to define if the variable should have default value fetched from RemoteConfig.

#pragma warning disable CS0618
namespace Remoting
{
    /// <summary>
    /// Abstract, so only the typed subclasses can be applied. The key is fixed at construction and
    /// read-only afterwards.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public abstract class RemoteVarAttribute
        : System.Attribute
    {
        public string VarName { get; }

        protected RemoteVarAttribute(string varName)
        {
            VarName = varName;
        }
    }

    /// <summary>
    /// Expects a float field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class RemoteFloatAttribute
        : RemoteVarAttribute
    {
        public RemoteFloatAttribute(string varName)
            : base(varName)
        {
        }
    }

    /// <summary>
    /// Expects a bool field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class RemoteBoolAttribute
        : RemoteVarAttribute
    {
        public RemoteBoolAttribute(string varName)
            : base(varName)
        {
        }
    }

    /// <summary>
    /// Expects an int field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class RemoteIntAttribute
        : RemoteVarAttribute
    {
        public RemoteIntAttribute(string varName)
            : base(varName)
        {
        }
    }

    /// <summary>
    /// Expects a string field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class RemoteStringAttribute
        : RemoteVarAttribute
    {
        public RemoteStringAttribute(string varName)
            : base(varName)
        {
        }
    } // RemoteVarAttribute
} // Remoting
