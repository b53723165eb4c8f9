/// <summary>
/// Empty class that declares no fields or methods.
/// </summary>
public class Monster
{
}
