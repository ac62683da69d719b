/*
 * Marks a ScriptableObject type with its addressable path, whether many assets share that path,
 * and a generated flag.
 */
using System;

namespace Code.Infrastructure.Generators
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigAttribute : Attribute
    {
        public ConfigAttribute(string path, bool many, bool generated)
        {
            Path = path;
            Many = many;
            Generated = generated;
        }

        public string Path { get; }
        public bool Many { get; }
        public bool Generated { get; }
    }
}
