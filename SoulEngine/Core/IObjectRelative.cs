namespace SoulEngine.Core
{
    /// <summary>
    /// Marks an object placed relative to a parent.
    /// </summary>
    public interface IObjectRelative
    {
    }
}
