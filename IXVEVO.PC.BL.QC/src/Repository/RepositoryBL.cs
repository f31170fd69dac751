/*
 * Keeps a disk cache of downloaded entities under the installation's Cache folder, laid out by
 * project UID, repository type and entity id. Each cached entity has one LAB_REPOSITORY_DATA row
 * per server holding its version stamp and size. DownloadCachedEntity downloads only when the
 * folder is missing, no row exists or the stored version differs from the requested one. It
 * repeats that check under a named mutex, which DeleteCachedEntity also uses, so a download and a
 * delete of the same entity wait for each other. DownloadEntity skips the cache and writes to a
 * fresh GUID folder.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Repository;
using IXVEVO.PC.BL.Server;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.DAL;
using IXVEVO.PC.FileUtils;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;
using System;
using System.Data;
using System.IO;
using System.Threading;

namespace IXVEVO.PC.BL.QC.Repository
{
    /// <summary>
    /// Result of the cache-row lookup. HasData tells whether a LAB_REPOSITORY_DATA row exists, and
    /// Id and Version hold that row's LRD_ID and LRD_VER_STAMP only when HasData is true.
    /// </summary>
    internal class RepositoryCacheData
    {
        public bool HasData { get; set; }
        public Int32 Id { get; set; }
        public Int32 Version { get; set; }
    }

    public class RepositoryBL : IRepositoryBL
    {
        private const String ZIP_FILE_EXTENSION = ".zip";
        /// <summary>
        /// Single cache root shared by all projects, with one subfolder per project UID beneath it.
        /// </summary>
        private static readonly string _cachePath = Path.Combine(LocalInstallation.GetRootDirectoryPath(), "Cache");
        private static readonly string _defaultTempPath = Path.Combine(LocalInstallation.GetProductTempDirectoryPath(), "Repository");
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(RepositoryBL));


        #region Private methods
        /// <summary>
        /// Adds up the length of every file under path, recursively, to give the value stored as
        /// LRD_SIZE. Directory.GetFiles throws if path does not exist, so this must run after
        /// unpacking.
        /// </summary>
        private static Int64 CalculateDirectorySize(string path)
        {
            string[] files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);

            Int64 size = 0;
            
            foreach (string file in files)
            {
                FileInfo info = new FileInfo(file);
                size += info.Length;
            }

            return size;
        }

        /// <summary>
        /// Checks for the folder once without locking, then again under a named mutex, so threads
        /// or processes that use the same name do not race to create it. The lock is taken only
        /// when the folder is missing.
        /// </summary>
        private static void CreateDirSafe(string dirPath, string name)
        {
            if (!Directory.Exists(dirPath))
            {
                using (Mutex mutex = new Mutex(false, name))
                {
                    mutex.WaitOne();
                    if (!Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// The steps run in a fixed order. A stale zip is removed, the entity is downloaded to
        /// entityPath.zip next to the target, the old folder is deleted so no files from a previous
        /// version remain, and then the zip is unpacked and removed. The optional callback receives
        /// the entity id and the unpacked folder.
        /// </summary>
        private static void DoDownloadEntity<TEntity>(RepositoryOperationSettings operationSettings, String entityPath, IEntityBL<TEntity> entityBL, int bitFilter, Action<Int32, string> postDownloadAction) where TEntity : IEntity
        {
            String zipFile = entityPath + ZIP_FILE_EXTENSION;
            if (File.Exists(zipFile))
            {
                File.Delete(zipFile);
            }
            entityBL.DownloadEntity(operationSettings.EntityId, operationSettings.Version,
                                        zipFile, bitFilter);

            if (Directory.Exists(entityPath))
            {
                Directory.Delete(entityPath, true);
            }
            ZipHelper zipHelper = new ZipHelper();
            zipHelper.UnZipDirectory(zipFile, entityPath);
            File.Delete(zipFile);

            if (postDownloadAction != null)
            {
                postDownloadAction.Invoke(operationSettings.EntityId, entityPath);
            }
        }

        private static String GetCurrentPcServerUniqueId()
        {
            IServerBL serverBL = BLRegistry.Resolve<IServerBL>();
            ServerSettings serverSettings = serverBL.GetServerSettings();
            return serverSettings.UniqueId.ToString();
        }

        private static String GetCurrentProjectUniqueID(IDbContext db)
        {
            AppContext appContext = AppContext.Current;
            // {0} is replaced by the context's parameter prefix, and P0 and P1 are bound to the
            // domain and project in that order. Only rows with PRJP_STATE=1 match, and when no row
            // is found a PCException is thrown rather than null being returned.
            String sql = String.Format("SELECT PRJP_PROJECT_UID FROM LAB_PROJECT_PROPERTIES WHERE PRJP_DOMAIN={0}P0 AND PRJP_PROJECT_NAME={0}P1 AND PRJP_STATE=1", db.ParameterPrefix);
            Object res = db.GetScalar(sql, appContext.Domain, appContext.Project);
            if (res == null)
            {
                throw new PCException($"Can't locate a unique id for domain {appContext.Domain} and project {appContext.Project}");
            }
            return res.ToString();
        }

        /// <summary>
        /// This overload opens its own lab database context only to resolve the current project's
        /// UID, for callers such as ZipEntity that have no context open.
        /// </summary>
        private static String GetEntityRepositoryPath(Int32 id, RepositoryType repositoryType)
        {
            String projectUniqueId = null;
            using (IDbContext db = DbContextHelper.GetLabContext())
            {
                projectUniqueId = GetCurrentProjectUniqueID(db);
            }
            return GetEntityRepositoryPath(id, repositoryType, projectUniqueId);
        }

        private static String GetEntityRepositoryPath(Int32 id, RepositoryType repositoryType, String projectUniqueId)
        {
            // The path has the form <cache root>\<project UID>\<repository type name>\<id>. Only
            // the project and type folders are created here. The entity folder appears only when
            // DoDownloadEntity unpacks into it, and ShouldDowload treats its absence as a cache
            // miss.
            String projectPath = Path.Combine(_cachePath, projectUniqueId);
            String typePath = $"{projectPath}\\{repositoryType}";
            String entityPath = $"{typePath}\\{id}";

            CreateDirSafe(projectPath, projectUniqueId);
            // Each level uses its own mutex name: the UID for the project folder and UID_type for
            // the type folder.
            CreateDirSafe(typePath, $"{projectUniqueId}_{repositoryType}");
            return entityPath;
        }

        /// <summary>
        /// Inserts a new cache row with the folder's size at the time of the call, so it must run
        /// after unpacking. The repository type is stored as its integer value in
        /// LRD_ENTITY_TYPE_ID.
        /// </summary>
        private static void InsertRepositoryData(IDbContext db, String pcServerId, String projectUniqueId, RepositoryType repositoryType, int id, int currentVersion, String entityPath)
        {
            Int64 size = CalculateDirectorySize(entityPath);

            String sqlPersist = String.Format(@"INSERT INTO LAB_REPOSITORY_DATA 
                                                        (LRD_PC_SERVER_ID, LRD_PROJECT_UID, LRD_ENTITY_TYPE_ID, LRD_ENTITY_ID, LRD_VER_STAMP, LRD_SIZE) 
                                                    VALUES 
                                                        ({0}P0, {0}P1, {0}P2, {0}P3, {0}P4, {0}P5)", db.ParameterPrefix);

            db.Insert(sqlPersist, "AUTO_LAB_REPOSITORY_DATA", pcServerId, projectUniqueId, (Int32)repositoryType, id, currentVersion, size);

        }

        private static void DeleteRepositoryData(IDbContext db, String pcServerId, String projectUniqueId, RepositoryType repositoryType, int id)
        {
            // Matches on the same four key columns (server, project, type, entity id) that
            // ShouldDowload reads.
            String sql = String.Format(@"DELETE FROM LAB_REPOSITORY_DATA WHERE LRD_PC_SERVER_ID = {0}P0 AND LRD_PROJECT_UID = {0}P1 AND LRD_ENTITY_TYPE_ID = {0}P2 AND LRD_ENTITY_ID = {0}P3", db.ParameterPrefix);

            db.Execute(sql, pcServerId, projectUniqueId, (Int32)repositoryType, id);

        }

        /// <summary>
        /// Updates the existing row when the lookup found one and inserts a new one otherwise. It
        /// relies on the cacheData produced by the ShouldDowload call made under the mutex.
        /// </summary>
        private static void PersistRepositoryData(IDbContext db, Int32 id, RepositoryType repositoryType, string projectUniqueId, string pcServerUniqueId, string entityPath, Int32 latestVersion, RepositoryCacheData cacheData)
        {
            if (cacheData.HasData)
            {
                UpdateRepositoryData(db, cacheData.Id, latestVersion, entityPath);
            }
            else
            {
                InsertRepositoryData(db, pcServerUniqueId, projectUniqueId, repositoryType, id, latestVersion, entityPath);
            }
        }

        /// <summary>
        /// Reads the cache row for this server, project, type and id, and throws PCException if
        /// more than one row matches. It returns true when the folder is missing, no row exists or
        /// the stored version differs in either direction. For example, a stored version of 3 with
        /// a latest of 4 downloads again, while a stored 4 with the folder present does not.
        /// </summary>
        private static Boolean ShouldDowload(IDbContext db, String pcServerId, String projectUniqueId, RepositoryType repositoryType, int id, string entityPath, int latestVersion, out RepositoryCacheData cacheData)
        {

            String sql = String.Format(@"SELECT LRD_ID,LRD_VER_STAMP FROM LAB_REPOSITORY_DATA WHERE LRD_PC_SERVER_ID = {0}P0 AND LRD_PROJECT_UID = {0}P1 AND LRD_ENTITY_TYPE_ID = {0}P2 AND LRD_ENTITY_ID = {0}P3", db.ParameterPrefix);

            DataTable dataTable = db.GetTable(sql, pcServerId, projectUniqueId, (Int32)repositoryType, id);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                if (dataTable.Rows.Count > 1)
                {
                    throw new PCException($"No unique repository data was found for pcs {pcServerId}, project {projectUniqueId}, type {repositoryType} with id {id}");
                }
                DataRow dataRow = dataTable.Rows[0];
                cacheData = new RepositoryCacheData()
                {
                    HasData = true,
                    Id = Convert.ToInt32(dataRow["LRD_ID"]),
                    Version = Convert.ToInt32(dataRow["LRD_VER_STAMP"])
                };
            }
            else
            {
                cacheData = new RepositoryCacheData()
                {
                    HasData = false
                };
            }
            return !Directory.Exists(entityPath) || !cacheData.HasData || cacheData.Version != latestVersion;
        }
        private static void UpdateRepositoryData(IDbContext db, int repositoryDataId, int currentVersion, String entityPath)
        {
            // The size is recomputed from disk, so the row reflects the newly unpacked version.
            Int64 size = CalculateDirectorySize(entityPath);

            String sqlPersist = String.Format(@"UPDATE LAB_REPOSITORY_DATA SET LRD_VER_STAMP={0}P0, LRD_SIZE={0}P1 where LRD_ID={0}P2", db.ParameterPrefix);

            db.Execute(sqlPersist, currentVersion, size, repositoryDataId);
        }
        #endregion
        #region IRepositoryBL methods

        /// <summary>
        /// Returns the entity's cache folder and downloads into it first only when needed. A single
        /// database context stays open for the UID lookup, both checks and the persist step, and
        /// the path is returned even when no download took place.
        /// </summary>
        public String DownloadCachedEntity<TEntity>(IEntityBL<TEntity> entityBL, RepositoryOperationSettings operationSettings, Int32 latestVersion, RepositoryType repositoryType, int bitFilter, Action<Int32, string> postDownloadAction) where TEntity : IEntity
        {
            _logger.Entry(nameof(DownloadCachedEntity));

            String pcServerId = GetCurrentPcServerUniqueId();
            String entityPath = null;

            using (IDbContext db = DbContextHelper.GetLabContext())
            {
                String projectUniqueId = GetCurrentProjectUniqueID(db);

                entityPath = GetEntityRepositoryPath(operationSettings.EntityId, repositoryType, projectUniqueId);

                RepositoryCacheData cacheData;
                // Checks without locking first, so when the cache is current the mutex is never
                // taken.
                if (ShouldDowload(db, pcServerId, projectUniqueId, repositoryType, operationSettings.EntityId, entityPath, latestVersion, out cacheData))
                {
                    // The mutex name has the form server_project_entityId, the same format
                    // DeleteCachedEntity uses. The repository type is not part of the name, so
                    // entities of different types that share an id also wait for each other.
                    using (Mutex mutex = new Mutex(false, String.Format("{0}_{1}_{2}", pcServerId, projectUniqueId, operationSettings.EntityId)))
                    {
                        mutex.WaitOne();
                        try
                        {
                            // Checks again under the lock, because another caller may have
                            // finished the download while this one waited. This call also
                            // refreshes cacheData, which decides whether the persist step inserts
                            // or updates.
                            if (ShouldDowload(db, pcServerId, projectUniqueId, repositoryType, operationSettings.EntityId, entityPath, latestVersion, out cacheData))
                            {
                                try
                                {
                                    _logger.Debug($"Trying to download script {operationSettings.EntityId} in project {projectUniqueId} in server {pcServerId}");
                                    DoDownloadEntity(operationSettings, entityPath, entityBL, bitFilter, postDownloadAction);
                                    PersistRepositoryData(db, operationSettings.EntityId, repositoryType, projectUniqueId, pcServerId, entityPath, latestVersion, cacheData);
                                }
                                catch
                                {
                                    // On any failure the partly written folder is removed, so the
                                    // next call sees a cache miss. The database row is left
                                    // untouched and the exception is rethrown.
                                    if (Directory.Exists(entityPath))
                                    {
                                        Directory.Delete(entityPath, true);
                                    }
                                    throw;
                                }
                            }
                        }
                        finally
                        {
                            mutex.ReleaseMutex();
                        }
                    }
                }
                _logger.Exit(nameof(DownloadCachedEntity));

                return entityPath;
            }
        }

        /// <summary>
        /// Goes to &lt;currentPath&gt;\&lt;type&gt;\&lt;id&gt; and returns the first subfolder
        /// found two levels below it, in the order GetDirectories returns them. If either level is
        /// empty, the [0] index throws.
        /// </summary>
        public string GetPath(int id, RepositoryType repositoryType, string currentPath)
        {
            string typePath = Path.Combine(currentPath, string.Format("{0}\\{1}", repositoryType, id));
            DirectoryInfo typeInfo = new DirectoryInfo(typePath);
            return typeInfo.GetDirectories()[0].GetDirectories()[0].FullName;
        }

        /// <summary>
        /// Zips the entity's folder in the current project's cache. It neither downloads first nor
        /// checks that the folder exists.
        /// </summary>
        public void ZipEntity(int id, RepositoryType repositoryType, string targetFileName)
        {
            string entityRepositoryPath = GetEntityRepositoryPath(id, repositoryType);
            ZipHelper zipHelper = new ZipHelper();
            zipHelper.ZipDirectory(entityRepositoryPath, targetFileName);
        }

        /// <summary>
        /// Takes the project UID as an argument instead of reading it from AppContext. Calling
        /// GetEntityRepositoryPath creates the project and type folders if they are missing, even
        /// when nothing ends up being deleted.
        /// </summary>
        public void DeleteCachedEntity(int id, string projectUniqueId, RepositoryType repositoryType)
        {
            string pcServerId = GetCurrentPcServerUniqueId();

            String entityPath = GetEntityRepositoryPath(id, repositoryType, projectUniqueId);
            if (Directory.Exists(entityPath))
            {
                using (Mutex mutex = new Mutex(false, String.Format("{0}_{1}_{2}", pcServerId, projectUniqueId, id)))
                {
                    mutex.WaitOne();
                    try
                    {
                        if (Directory.Exists(entityPath))
                        {
                            _logger.Debug($"Trying to remove script {id} in project {projectUniqueId} in server {pcServerId}");
                            using (IDbContext db = DbContextHelper.GetLabContext())
                            {
                                // The row is deleted before the folder. If deleting the folder
                                // then fails, the files remain with no row, and the next
                                // DownloadCachedEntity sees HasData false and downloads again.
                                DeleteRepositoryData(db, pcServerId, projectUniqueId, repositoryType, id);
                            }
                            Directory.Delete(entityPath, true);
                        }
                    }
                    finally
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }

        /// <summary>
        /// Downloads without caching into a new GUID-named folder under TempFilesPath, or under the
        /// default temp path when TempFilesPath is null. Nothing is recorded in the database, and
        /// this class never deletes the folder.
        /// </summary>
        public string DownloadEntity<TEntity>(IEntityBL<TEntity> entityBL, RepositoryOperationSettings operationSettings, int bitFilter, Action<int, string> postDownloadAction) where TEntity : IEntity
        {
            _logger.Entry(nameof(DownloadEntity));

            string tempPath = operationSettings.TempFilesPath ?? _defaultTempPath;
            String entityPath = Path.Combine(tempPath, Guid.NewGuid().ToString());
            DoDownloadEntity(operationSettings, entityPath, entityBL, bitFilter, postDownloadAction);

            _logger.Exit(nameof(DownloadEntity));

            return entityPath;
        }
        #endregion

    }
}
