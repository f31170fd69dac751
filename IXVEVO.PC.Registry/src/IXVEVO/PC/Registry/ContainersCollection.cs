/*
 * Caches one container per normalized configuration string and remembers strings whose container
 * failed to build, so those return null without another attempt. RegisterContainer resolves the
 * configuration file path against the dat directory, then CreateContainer builds a
 * WindsorContainerWrapper and stores it; the indexer parses a raw string into ContainerOptions
 * first. The container type does not choose the wrapper. All access goes through one static lock
 * shared by every instance.
 */
using System;
using System.Collections.Generic;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Configuration;

namespace IXVEVO.PC.Registry
{
    public class ContainersCollection
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof (ContainersCollection));
        private static readonly object _lockObject = new object();

        private readonly Dictionary<string, IContainer> _containers = new Dictionary<string, IContainer>();
        private readonly List<string> _badConfigStrings = new List<string>();

        #region Public

        public IContainer RegisterContainer(ContainerOptions options)
        {
            string configString = options.ConfigString;

            lock (_lockObject)
            {
                if (!(_containers.ContainsKey(configString)))
                {
                    //Check bad containers cache
                    if (_badConfigStrings.Contains(configString))
                        return null;

                    string configFileName = options.ConfigurationFile;
                    // if relative path then get from dat folder
                    if (options.ConfigIsInDat)
                    {
                        // With ConfigIsInDat the dat directory path is prefixed by plain
                        // concatenation; if that file is missing, the unprefixed path is used
                        // instead.
                        configFileName = LocalInstallation.GetDatDirectoryPath() + options.ConfigurationFile;

                        if (!(System.IO.File.Exists(configFileName)))
                        {
                            _logger.Warn(string.Format("File {0} not found, looking for {1}", configFileName,
                                                       options.ConfigurationFile));
                            configFileName = options.ConfigurationFile;
                        }
                    }
                    else
                    {
                        // Otherwise the given path wins, and the dat-prefixed path is used only
                        // when the given path does not exist but the prefixed one does.
                        if (!System.IO.File.Exists(options.ConfigurationFile) &&
                            System.IO.File.Exists(LocalInstallation.GetDatDirectoryPath() + options.ConfigurationFile))
                        {
                            configFileName = LocalInstallation.GetDatDirectoryPath() + options.ConfigurationFile;
                        }
                    }

                    // A failed build is recorded, so later calls with the same string return null
                    // at once.
                    if (!(CreateContainer(configString, configFileName)))
                    {
                        _badConfigStrings.Add(configString);
                        return null;
                    }
                }

                return _containers[configString];
            }
        }
        #endregion

        #region Private
        private bool CreateContainer(string configString, string fullConfigurationFile)
        {
            try
            {
                // Re-entering the lock already held by RegisterContainer is allowed because
                // Monitor locks are reentrant.
                lock (_lockObject)
                {
                    // Checked again under the lock before adding.
                    if (!(_containers.ContainsKey(configString)))
                    {
                        _containers.Add(configString, new WindsorContainerWrapper(fullConfigurationFile));
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions from building the container are logged and reported as false instead
                // of propagating.
                _logger.Error(exception);
                return false;
            }

            return true;
        }
        #endregion

        public IContainer this[string configString]
        {
            get
            {
                // The key is the re-serialized string, so File=a.config;Name=X and
                // Name=X;File=a.config map to the same container. Parsing errors from
                // ContainerOptions reach the caller.
                return RegisterContainer(new ContainerOptions(configString));
            }
        }

    }
}
