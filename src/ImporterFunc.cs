/// <summary>
/// The untyped form takes and returns object, so value types are boxed and callers must cast.
/// </summary>
internal delegate object ImporterFunc(object input);

/// <summary>
/// Type-safe version of ImporterFunc.
/// </summary>
public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
