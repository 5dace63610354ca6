namespace Game.UI
{
    /// <summary>
    /// A screen that MenuManager shows and hides.
    /// </summary>
    public interface IMenuScreen
    {
        void Activate();

        void Deactivate();
    }
}
