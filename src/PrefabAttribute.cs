/*
 * Class-level attribute that carries an optional name string; the parameterless constructor leaves
 * Name null.
 */
using System;
using UnityEngine;

namespace QuavaRa
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PrefabAttribute : Attribute
    {
        public readonly string Name;

        public PrefabAttribute(string name)
        {
            Name = name;
        }

        public PrefabAttribute()
        {
            Name = null;
        }
    }
}
