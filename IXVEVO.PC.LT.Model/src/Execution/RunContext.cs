/*
 * Holds the details that identify one run: its id, QC run id, domain, project, QC URL and user
 * name. Identity rests on the id alone, so two contexts with the same id but different other
 * details are equal and hash alike.
 */
namespace IXVEVO.PC.LT.Model.Execution
{
    public class RunContext
    {
        int _id;
        int _qcRunId;
        string _domain;
        string _project;
        string _qcUrl;
        string _userName;

        /// <summary>
        /// Leaves the other fields at their defaults (0 and null), which is enough for lookups
        /// because equality uses only the id.
        /// </summary>
        public RunContext(int id)
        {
            _id = id;        
        }

        public RunContext(int id, int qcRunId, string domain, string project, string qcUrl, string userName)
        {
            _id = id;
            _qcRunId = qcRunId;
            _domain = domain;
            _project = project;
            _qcUrl = qcUrl;
            _userName = userName;
        }

        /// <summary>
        /// Returns the id itself as the hash, which matches Equals comparing only ids.
        /// </summary>
        public override int GetHashCode()
        {
            return _id;
        }

        public override bool Equals(object obj)
        {
            // The as cast gives null for a null argument or one that is not a RunContext, and such
            // arguments compare unequal; derived types with the same id compare equal.
            RunContext otherRunContext = obj as RunContext;
            if (otherRunContext == null)
            {
                return false;
            }

            return Id == otherRunContext.Id;
        }

        public override string ToString()
        {
            return string.Format("Domain:{0}, Project:{1}, QCRunId:{2}, PCRunId:{3}, Username:{4}, QCUrl: {5}",
                _domain, _project, _qcRunId, _id, _userName, _qcUrl);
        }

        #region Properties
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }

        public string QcUrl
        {
            get
            {
                return _qcUrl;
            }
            set
            {
                _qcUrl = value;
            }
        }

        public string Project
        {
            get
            {
                return _project;
            }
            set
            {
                _project = value;
            }
        }

        public int Id
        {
            get
            {
                return _id;
            }
            // Changing the id changes both the hash and equality, so do not change it while the
            // instance is a key in a dictionary or hash set.
            set
            {
                _id = value;
            }
        }

        public int QcRunId
        {
            get
            {
                return _qcRunId;
            }
            set
            {
                _qcRunId = value;
            }
        }

        public string Domain
        {
            get
            {
                return _domain;
            }
            set
            {
                _domain = value;
            }
        }
        #endregion

    }
}
