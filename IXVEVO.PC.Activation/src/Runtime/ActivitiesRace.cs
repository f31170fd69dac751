/*
 * Lets a named group of activities take turns: at most one participant at a time holds the lead,
 * tracked by activity name. Joining links the newcomer with every existing participant through
 * InRaceWith and rejects any pair where either depends on the other. TakeTheLead and Retire claim
 * and release the lead. The shared Empty race grants both requests unconditionally.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Activation.Activities;
using IXVEVO.PC.Activation.Exceptions;
using IXVEVO.PC.Globalization;

namespace IXVEVO.PC.Activation.Runtime
{
    public class ActivitiesRace
    {
        private string _leader;
        /// <summary>
        /// Set only for the Empty instance, which skips all bookkeeping.
        /// </summary>
        private readonly bool _emptyMode;
        private readonly List<Activity>  _participants = new List<Activity>();
        private readonly string _name;
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ActivitiesRace));
        private static readonly ActivitiesRace _empty = new ActivitiesRace(true);
        private ActivitiesRace(bool emptyMode)
        {
            _emptyMode = emptyMode;
            _name = "Empty";
        }

        public ActivitiesRace(string name)
        {
            _name = name;
        }

        /// <summary>
        /// The check runs against each current participant in turn; the first dependent pair throws
        /// before the newcomer is added to the list.
        /// </summary>
        public void Join(Activity activity)
        {
            _logger.Entry("Join");
            activity.Race = this;
            foreach (Activity other in _participants)
            {
                if (activity.IsDependentOn(other) || other.IsDependentOn(activity))
                {
                    throw new ActivationException(ResourceManager.ExceptionMessages[StringKey.LogActivitiesInRaceCantDependOnEachOther]);
                }
                other.InRaceWith(activity);
                activity.InRaceWith(other);
                _logger.Debug(()=> string.Format("Activity {0} joined the {1} race",activity.Name, _name));
            }
            _participants.Add(activity);
            _logger.Exit("Join");
        }

        public bool TakeTheLead(Activity activity)
        {

            _logger.Entry(string.Format(@"TakeTheLead {0}",activity.Name));
            if (_emptyMode)
            {
                return true;
            }
            // Double-checked: the unlocked read avoids the lock when someone already leads, and
            // the second read under the lock keeps two callers that both saw null from both
            // winning.
            if (_leader == null)
            {
                lock (_participants)
                {
                    if (_leader == null)
                    {
                        _leader = activity.Name;
                        _logger.Debug(()=>string.Format("Activity {0} takes the lead on the {1} race",_leader, _name));
                        // An activity that already leads gets false on a second call, because the
                        // check is for any leader, not for its own name.
                        return true;
                    }
                    _logger.Debug(() => string.Format("Activity {0} still on the lead in the {1} race", _leader, _name));
                }
            }
            _logger.Exit(string.Format(@"TakeTheLead {0}", activity.Name));
            return false;
        }

        public static ActivitiesRace Empty => _empty;

        /// <summary>
        /// Returns false when nobody leads, throws when another activity leads, and clears the lead
        /// only for the current leader.
        /// </summary>
        public bool Retire(Activity activity)
        {
            _logger.Entry(string.Format(@"Retire {0}",activity.Name));
            if (_emptyMode)
            {
                return true;
            }
            if(_leader != null)
            {
                lock (_participants)
                {
                    if(_leader != null)
                    {
                        if (_leader != activity.Name)
                        {
                             throw new ActivationException(string.Format(ResourceManager.ExceptionMessages[StringKey.LogActivityCanntRetireWhenOtherIsLeader], _leader)); 
                        }
                        _logger.Debug(() => string.Format("Activity {0} retires from the {1} race", _leader, _name));
                        _leader = null;
                        return true;
                    }
                    
                }
            }
            _logger.Exit(string.Format(@"Retire {0}", activity.Name));
            return false;
        }
    }
}
