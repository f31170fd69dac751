/*
 * Moves validation errors between a LoadTest with its groups and an ErrorsPersistenceModel, which
 * GetErrorsCLOB serializes to XML through Helper. AddValidationErrors puts invalidity lists back
 * onto the load test and its groups, and ClearValidationErrors empties them in place.
 * GetErrorsCLOB writes only groups that have errors, keeping only their internal ones.
 */
using IXVEVO.PC.BL.LoadTests.Wrappers.ErrorsModel;
using IXVEVO.PC.BL.LoadTests.Wrappers.Helpers;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using System.Collections.ObjectModel;


namespace IXVEVO.PC.BL.LoadTests.Wrappers.Collections
{
    public static class ValidationErrorsManger
    {

        public static void AddValidationErrors(this ErrorsPersistenceModel errorsPersistenceModel, LoadTest lt)
        {
            lt.LoadTestInvalidity = errorsPersistenceModel.LoadTestInvalidity;

            foreach (GroupModel grpErrMdl in errorsPersistenceModel.Groups)
            {
                // Each group model's ID must name a group in lt.Groups; otherwise Get returns null
                // and the next line throws.
                Group group = lt.Groups.Get(grpErrMdl.ID);
                group.GroupInvalidity = grpErrMdl.GroupInvalidity;
            }
        }

        public static void ClearValidationErrors(this LoadTest lt)
        {
            lt.LoadTestInvalidity.Clear();
            foreach (Group group in lt.Groups)
            {
                group.GroupInvalidity.Clear();
            }
        }

        public static string GetErrorsCLOB(this LoadTest lt)
        {
            ErrorsPersistenceModel errModel = new ErrorsPersistenceModel { ID = lt.ID, Name = lt.Name };
            // An empty load-test list leaves the model with the empty collection from its
            // constructor.
            if (lt.LoadTestInvalidity.Count > 0)
            {
                errModel.LoadTestInvalidity = lt.LoadTestInvalidity;
            }
            foreach (Group group in lt.Groups)
            {
                if (group.GroupInvalidity.Count > 0)
                {
                    GroupModel grpErrMdl = new GroupModel { ID = group.ID };
                    LoadGroupInvalidity(group, grpErrMdl);
                    errModel.Groups.Add(grpErrMdl);
                }
            }

            return Helper.SerialzeToCLOB<ErrorsPersistenceModel>(errModel);
        }

        /// <summary>
        /// Group errors are filtered to Source Internal, while the load-test list above is written
        /// whole.
        /// </summary>
        private static void LoadGroupInvalidity(Group group, GroupModel groupModel)
        {
            groupModel.GroupInvalidity = new Collection<Invalidity>();
            foreach (Invalidity grInv in group.GroupInvalidity)
            {
                if (grInv.Source == InvaliditySource.Internal)
                {
                    groupModel.GroupInvalidity.Add(grInv);
                }
            }
        }
    }
}
