/*
 * Collects SLA rule results for a run and derives one overall status from them. Each item added
 * through AddData is stored in a list and also increments a counter for its status. SlaStatus
 * reads only those counters, not the list.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.LT.Model.DataProcessor
{
    [Serializable]
    public class SLAData
    {
        [Serializable]
        private enum SLARunStatusInner
        {
            Succeeded,
            NotCompleted,
            NoData
        }

        private readonly List<SLADataItem> _slaData = new List<SLADataItem>();

        /// <summary>
        /// The constructor seeds Failed, NoData and Passed so that the ++ in UpdateSLARunStatus
        /// finds its key. An item with a status that was not seeded makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<SLARuleStatus, int> _statusCounters = new Dictionary<SLARuleStatus, int>(3);

        public SLAData()
        {
            _statusCounters[SLARuleStatus.Failed] = 0;
            _statusCounters[SLARuleStatus.NoData] = 0;
            _statusCounters[SLARuleStatus.Passed] = 0;
        }
   
        /// <summary>
        /// The threashold argument becomes the item's goal value.
        /// </summary>
        public void AddData(string measurementType, string measurementName, string loadCriteria, Double loadStartValue, Double loadEndValue, SLARuleStatus status, Double threashold, Double actualValue)
        {
            SLADataItem item = new SLADataItem(measurementType, measurementName, loadCriteria, loadStartValue, loadEndValue, status, threashold, actualValue);
            AddData(item);
        }

        public void AddData(SLADataItem item)
        {
            _slaData.Add(item);
            UpdateSLARunStatus(item.SlaStatus);
        }

        private void UpdateSLARunStatus(SLARuleStatus newSLAItemStatus)
        {
            _statusCounters[newSLAItemStatus]++;
        }

        public SLARunStatus SlaStatus
        {
            get
            {
                // Failed outranks everything else. For example, [Passed, Failed] gives Failed and
                // [Passed, NoData] gives Passed. An empty list, or one holding only NoData items,
                // gives NotCompleted.
                if (_statusCounters[SLARuleStatus.Failed] > 0)
                {
                    return SLARunStatus.Failed;
                }

                if (_statusCounters[SLARuleStatus.Passed] > 0)
                {
                    return SLARunStatus.Passed;
                }

                return SLARunStatus.NotCompleted;
            }
          
        }

        public List<SLADataItem> Data
        {
            // Returns the stored list itself. Items added to it directly skip the counters, so
            // SlaStatus does not reflect them.
            get { return _slaData; }
        }
        
    }
}
