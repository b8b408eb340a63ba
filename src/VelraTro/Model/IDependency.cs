namespace VelraTro.Model
{
    /// <summary>
    /// Marks a class that a module registers in the host's container.
    /// </summary>
    public interface IDependency
    {
    }
}
