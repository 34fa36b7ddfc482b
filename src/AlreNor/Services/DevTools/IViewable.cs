namespace AlreNor.Services.DevTools
{
    /// <summary>
    /// Gives a read-only snapshot of its state.
    /// </summary>
    public interface IViewable<T>
    {
        T GetView();
    }
}
