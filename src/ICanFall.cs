/// <summary>
/// Marks an object that falls over when it is hit (FallMeDown).
/// </summary>
public interface ICanFall
{
}
