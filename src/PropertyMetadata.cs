/*
 * Pairs a reflected member with its type and a flag marking fields.
 */
using System;
using System.Reflection;

internal struct PropertyMetadata
{
    public MemberInfo Info;
    public bool IsField;
    public Type Type;
}
