/*
 * Attribute for fields only, carrying a name that stays an empty string when the parameterless
 * constructor is used.
 */
using System;

[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class PrefabAttribute : Attribute {
    private string _name;

    public PrefabAttribute() {
        _name = string.Empty;
    }

    public PrefabAttribute(string name) {
        _name = name;
    }

    public string Name { get { return _name; } }
}
