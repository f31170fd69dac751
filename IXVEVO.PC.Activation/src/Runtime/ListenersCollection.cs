/*
 * Holds the listeners notified of activity state changes and lets them unregister while a
 * notification is in progress. A shared instance is resolved from the GlobalRegistry container
 * named by a static config string. If that container is absent, or resolving has ever thrown, an
 * empty collection is returned instead. Unregistration is deferred: listeners are queued and
 * removed after the current Notify loop or when Listeners is next assigned.
 */
using System.Collections.Generic;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Activation.Activities;
using IXVEVO.PC.Registry;
namespace IXVEVO.PC.Activation.Runtime
{
    public class ListenersCollection : IListenersCollection, IListenersRegsitry
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ListenersCollection));

        private const string DEFUALT_CONFIG_STRING =
            @"Name=Activation;File=ActivationConfig.xml;Type=1;ConfigInDat=true";

        private static string _configString = DEFUALT_CONFIG_STRING;
        /// <summary>
        /// Static, so one failed resolve makes every later call in the process return an empty
        /// collection.
        /// </summary>
        private static bool _faultedRegistry = false;
        /// <summary>
        /// Pending removals; applying them during Notify's foreach would modify the list
        /// mid-enumeration, which List&lt;T&gt; rejects.
        /// </summary>
        private readonly List<IListener> _listenersToRemove = new List<IListener>();
        private List<IListener> _listeners;

        public List<IListener> Listeners
        {
            get { return _listeners; }
            // Assigning hands this collection to each IExtendedListener as its registry, then
            // applies any pending removals.
            set
            {
                _listeners = value;
                InitExtendedListeners();
            }
        }

        /// <summary>
        /// Listeners are called synchronously in list order; one that throws stops the loop and
        /// leaves queued removals pending.
        /// </summary>
        public void Notify(ActivityState state, string activityName)
        {
            _logger.Entry("Notify");
            foreach (IListener listener in _listeners)
            {
                listener.OnActivityStatusUpdate(activityName, state);
            }
            RemoveUnRegisteredListeners();
            _logger.Exit("Notify");
        }

        public static IListenersCollection GetListenersCollection()
        {
            _logger.Entry("GetListenersCollection");
            IListenersCollection listenersCollection;
            if (!_faultedRegistry && GlobalRegistry.Containers[_configString] != null)
            {
                listenersCollection = TryLoadListenersCollection();
            }
            else
            {
                listenersCollection = new ListenersCollection() { Listeners = new List<IListener>() };
            }
            _logger.Exit("GetListenersCollection", listenersCollection.Listeners.Count);
            return listenersCollection;
        }

        private static IListenersCollection TryLoadListenersCollection()
        {
            _logger.Debug(() => string.Format("Using config string {0}", _configString));
            try
            {
                return GlobalRegistry.Containers[_configString].Resolve<IListenersCollection>();
            }
            catch (System.Exception e)
            {
                _logger.Error(e);
                _faultedRegistry = true;
                return new ListenersCollection() { Listeners = new List<IListener>() };
            }
        }

        /// <summary>
        /// Write-only; it affects only collections obtained by later GetListenersCollection calls.
        /// </summary>
        public static string ConfigString
        {
            set { _configString = value; }
        }

        public void UnRegister(IListener listener)
        {
            _logger.Entry("UnRegister");
            // Listeners not in the list are ignored, so they are never queued.
            if (_listeners.Contains(listener))
            {
                _listenersToRemove.Add(listener);
            }
            _logger.Exit("UnRegister");
        }

        private void InitExtendedListeners()
        {
            foreach (IListener listner in this._listeners)
            {
                if (listner is IExtendedListener)
                {
                    var extendedListener = listner as IExtendedListener;
                    extendedListener.Regsitry = this;
                }
            }
            RemoveUnRegisteredListeners();
        }

        private void RemoveUnRegisteredListeners()
        {
            if (_listenersToRemove.Count > 0)
            {
                foreach (IListener listenerToRemove in _listenersToRemove)
                {
                    _listeners.Remove(listenerToRemove);
                }
                _logger.Info(string.Format("Removed {0} listeners", _listenersToRemove.Count));
                _listenersToRemove.Clear();
            }
        }
    }
}
