using System;

/// <summary>
/// Base of the attributes that mark configurable properties, with an optional name and order.
/// </summary>
public abstract class ConfigAttributeBase : Attribute
{
    public string Name { get; }

    public int Order { get; }

    protected ConfigAttributeBase() { }

    protected ConfigAttributeBase(string name, int order)
    {
        Name = name;
        Order = order;
    }

    public abstract bool IsEnabled { get; set; }
}
