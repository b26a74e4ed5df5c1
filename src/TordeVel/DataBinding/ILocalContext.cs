namespace TordeVel.DataBinding {
    /// <summary>
    /// An object whose public BindProperty fields a binder reads by name, instead of the global
    /// Context of that type.
    /// </summary>
    public interface ILocalContext
    {
    }
}
