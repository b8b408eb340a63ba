/*
 * Empty interface; a driver's GetModelBinderFactory returns one or null.
 */
namespace VelraTro.Security
{
    public interface IModelBinderFactory
    {
    }
}
