/// <summary>
/// SettingsReader's results: the value read and its State (1 succeeded, -1 failed).
/// </summary>
public class StringResult
{
    public string Value;

    /// <summary>
    /// Read State before Value: nothing here sets it, so a new result holds State 0, which is
    /// neither success nor failure.
    /// </summary>
    public int State;
}

/// <summary>
/// The same pair as StringResult for another value type; the nullable ones let Value be null.
/// </summary>
public class StringArrayResult
{
    public string[] Value;

    public int State;
}

public class NullableIntResult
{
    public int? Value;

    public int State;
}

public class NullableLongResult
{
    public long? Value;

    public int State;
}

public class NullableFloatResult
{
    public float? Value;

    public int State;
}

public class NullableBoolResult
{
    public bool? Value;

    public int State;
}

public class ObjectResult
{
    public object Value;

    public int State;
}
