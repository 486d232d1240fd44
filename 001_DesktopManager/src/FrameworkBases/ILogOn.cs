namespace FrameworkBases.Interfaces
{
    /// <summary>
    /// A screen that asks for a password.
    /// </summary>
    public interface ILogOn
    {
    }
}
