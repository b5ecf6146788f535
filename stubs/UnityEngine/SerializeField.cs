// Stand-in for the Unity engine's SerializeField: marks a private field that the scene fills.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
