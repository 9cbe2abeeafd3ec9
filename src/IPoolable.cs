/// <summary>
/// Declares a single parameterless Pool method for implementing types to provide.
/// </summary>
public interface IPoolable
{
    void Pool();
}
