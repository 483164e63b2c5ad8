/*
 * Marks a class or public method with a major and minor number; PacketManager reads it to register
 * result or parameter callbacks, and it may repeat.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class
               | AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
public class PacketCallbackAttribute : System.Attribute
{
    private ushort _major;
    private ushort _minor;

    public PacketCallbackAttribute(ushort major, ushort minor)
    {
        _major = major;
        _minor = minor;
    }
    public ushort Major { get { return _major; } }
    public ushort Minor { get { return _minor; } }
}
