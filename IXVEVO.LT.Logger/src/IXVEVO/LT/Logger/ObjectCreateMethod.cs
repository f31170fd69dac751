/*
 * Creates instances through a cached delegate over a DynamicMethod that calls a given constructor
 * with no arguments, so CreateInstance runs emitted code instead of reflection.
 */
using System;
using System.Reflection.Emit;
using System.Reflection;

namespace IXVEVO.LT.Logger
{
    public class ObjectCreateMethod
    {
        private delegate object MethodInvoker();
        private MethodInvoker _methodHandler;

        public ObjectCreateMethod(Type type)
        {
            // GetConstructor returns null for a type without a public parameterless constructor,
            // and CreateMethod then fails on target.DeclaringType.
            this.CreateMethod(type.GetConstructor(Type.EmptyTypes));
        }

        public ObjectCreateMethod(ConstructorInfo target)
        {
            this.CreateMethod(target);
        }

        private void CreateMethod(ConstructorInfo target)
        {
            DynamicMethod dynamic = new DynamicMethod(string.Empty, typeof(object), new Type[0], target.DeclaringType);
            ILGenerator il = dynamic.GetILGenerator();

            il.DeclareLocal(target.DeclaringType);
            il.Emit(OpCodes.Newobj, target);
            il.Emit(OpCodes.Stloc_0);
            il.Emit(OpCodes.Ldloc_0);
            il.Emit(OpCodes.Ret);

            _methodHandler = (MethodInvoker)dynamic.CreateDelegate(typeof(MethodInvoker));
        }

        public object CreateInstance()
        {
            return _methodHandler();
        }
    }
}
