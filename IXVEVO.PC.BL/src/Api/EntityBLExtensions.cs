/*
 * Extension methods that call Create, Get or Update on any business-logic object by reflection, so
 * callers need no compile-time type for it. Each call looks the method up by name on the runtime
 * type, including non-public instance methods. It fails at run time if no overload fits the passed
 * arguments.
 */
using System.Reflection;

namespace IXVEVO.PC.BL.Api
{
    public static class EntityBLExtensions
    {
        public static object CreateEntity(this object entityBL, object entity)
        {
            return entityBL.GetType().InvokeMember("Create", 
                BindingFlags.InvokeMethod | BindingFlags.Public
                | BindingFlags.Instance | BindingFlags.NonPublic, null, entityBL, new[] { entity });
        }

        public static object GetEntity( this object entityBL, object id )
        {
            // The result is cast with as, so a Get result that doesn't implement INamedEntity
            // comes back as null instead of throwing.
            return entityBL.GetType().InvokeMember("Get", 
                BindingFlags.InvokeMethod | BindingFlags.Public
                | BindingFlags.Instance | BindingFlags.NonPublic, null, entityBL, new[] { id }) as INamedEntity;
        }

        public static void UpdateEntity(this object entityBL, IEntity entity)
        {
            // Update receives two arguments in this order: the entity's ID, then the entity
            // itself.
            entityBL.GetType().InvokeMember( "Update",
                BindingFlags.InvokeMethod | BindingFlags.Public
                | BindingFlags.Instance | BindingFlags.NonPublic, null, entityBL, new object[] { entity.ID, entity });

        }

        
    }
}
