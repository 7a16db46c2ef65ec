/*
 * Property-only attribute passing an optional name and order to its base; it always reports
 * enabled.
 */
using System;

[AttributeUsage(AttributeTargets.Property)]
public class PropertyMarkerAttribute : ConfigAttributeBase
{
    public override bool IsEnabled
    {
        get { return true; }
        // Assignments are discarded, so setting false has no effect.
        set { }
    }

    public PropertyMarkerAttribute() { }
    public PropertyMarkerAttribute(string name, int order) : base(name, order) { }
}
