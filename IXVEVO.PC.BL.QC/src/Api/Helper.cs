using IXVEVO.PC.BL.Api;
using IXVEVO.PC.Rest;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.QC.Api
{
    /// <summary>
    /// A helper class for IXVEVO.PC.BL.QC package.
    /// </summary>
    internal static class Helper
    {
        /// <summary>
        /// Method to retrun boolean value for a given string.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsTrue(string str)
        {
            // Null and empty strings give false and are never compared.
            if(!string.IsNullOrEmpty(str))
            {
                // The comparison ignores case under the current culture, so the outcome can depend
                // on the thread's culture. Any value outside these four words gives false.
                if(str.Equals("true", System.StringComparison.CurrentCultureIgnoreCase)
                    || str.Equals("yes", System.StringComparison.CurrentCultureIgnoreCase)
                    || str.Equals("y", System.StringComparison.CurrentCultureIgnoreCase)
                    || str.Equals("enable", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Extension method to convert IList based on IRestResource to IResourceList.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="R"></typeparam>
        /// <param name="entityList"></param>
        /// <returns></returns>
        public static IResourceList<R> ToResourceCollection<T, R>(this IList<T> entityList)
                     where T : class, IEntity
                     where R : class, IRestResource, T, new()
        {
            IResourceList<R> rList = new ResourceList<R>();
            foreach(T t in entityList)
            {
                // The "as" cast gives null for an element that is not an R, so a null is added to
                // the list instead of an exception being thrown.
                rList.Add(t as R);
            }
            return rList;
        }

        /// <summary>
        /// Extension method to convert IList based on IRestResource to IResourceList.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="R"></typeparam>
        /// <param name="resourceList"></param>
        /// <returns></returns>
        public static IList<T> ToList<T, R>(this IResourceList<R> resourceList)
                     where T : class, IEntity
                     where R : class, IRestResource, T, new()
        {
            IList<T> tList = new List<T>();
            foreach(R r in resourceList)
            {
                // Every R is a T by the generic constraint, so no cast is needed here.
                tList.Add(r);
            }
            return tList;
        }
    }
}
