/*
 * Marks a class or method with a major and minor number for packet errors, with the same shape and
 * usage rules as PacketCallbackAttribute.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class
               | AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
public class PacketErrorCallbackAttribute : System.Attribute
{
    private ushort _major;
    private ushort _minor;
    public PacketErrorCallbackAttribute(ushort major, ushort minor)
    {
        _major = major;
        _minor = minor;
    }
    public ushort Major { get { return _major; } }
    public ushort Minor { get { return _minor; } }
}
