/// <summary>
/// An object that falls over when it is hit.
/// </summary>
public interface ICanFall
{
    void HitMeOnce();
}
