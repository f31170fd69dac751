/*
 * Static entry points that build Windsor-backed containers, either empty or configured from the
 * given XML file path.
 */
namespace IXVEVO.PC.Registry
{
    public static class ContainerFactory
    {
        public static IContainer CreateEmptyContainer()
        {
            return new WindsorContainerWrapper();
        }

        public static IContainer Create(string xmlFile)
        {
             return new WindsorContainerWrapper(xmlFile);
        }
    }
}
