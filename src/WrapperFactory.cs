/// <summary>
/// Just a function that can create a wrapper instance.
/// </summary>
public delegate IJsonWrapper WrapperFactory();
