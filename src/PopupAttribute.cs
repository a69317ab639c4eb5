using System;

// Marks a string field whose value is chosen from a fixed list in the inspector.
[AttributeUsage(AttributeTargets.Field)]
public class PopupAttribute : Attribute {
    public readonly string[] options;

    public PopupAttribute(params string[] options) {
        this.options = options;
    }
}
