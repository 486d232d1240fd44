namespace FrameworkBases.Interfaces
{
    /// <summary>
    /// A post-it note window.
    /// </summary>
    public interface IPostIt
    {
        void SavePostIt();

        void DeletePostIt();
    }
}
