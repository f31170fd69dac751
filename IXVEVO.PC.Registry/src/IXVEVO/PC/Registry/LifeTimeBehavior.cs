/*
 * Lifetime choices passed to IContainer.RegisterType for a type mapping.
 */
namespace IXVEVO.PC.Registry
{
    public enum LifeTimeBehavior
    {
        Singleton,
        External,
        Transient
    }
}
