/*
 * Holds one SLA rule result: the measurement checked, its load criteria and load range, the goal
 * and actual values and the rule status, all fixed at construction. Difference derives the actual
 * value's deviation from the goal as a percentage string.
 */
using System;

namespace IXVEVO.PC.LT.Model.DataProcessor
{
    [Serializable]
    public class SLADataItem
    {
        private string _measurementType;
        private string _measurementName;
        private string _loadCriteria;
        private Double _goalValue;
        private Double _actualValue;
        private Double _loadStartValue;
        private Double _loadEndValue;
        private SLARuleStatus _status;

        /// <summary>
        /// The arguments run loadStart, loadEnd, status, goal, actual. SLAData.AddData passes its
        /// threshold in the goal position.
        /// </summary>
        public SLADataItem(
            string measurementType,
            string measurementName,
            string loadCriteria,
            Double loadStartValue,
            Double loadEndValue,
            SLARuleStatus status,
            Double goalValue,
            Double actualValue)
        {
            _measurementType = measurementType;
            _measurementName = measurementName;
            _loadCriteria = loadCriteria;
            _loadStartValue = loadStartValue;
            _loadEndValue = loadEndValue;
            _status = status;
            _goalValue = goalValue;
            _actualValue = actualValue;
        }

        public string MeasurementName
        {
            get { return _measurementName; }
        }

        public string MeasurementType
        {
            get { return _measurementType; }
        }

        public SLARuleStatus SlaStatus
        {
            get { return _status; }
        }

        public Double ActualValue
        {
            get { return _actualValue; }
        }

        public Double GoalValue
        {
            get { return _goalValue; }
        }

        public Double LoadEndValue
        {
            get { return _loadEndValue; }
        }

        public Double LoadStartValue
        {
            get { return _loadStartValue; }
        }

        public string LoadCriteria
        {
            get { return _loadCriteria; }
        }

        public string Difference
        {
            get
            {
                string res = String.Empty;
                // With a goal of 0 the division would give infinity or NaN for doubles rather than
                // an exception, so the fixed text "Infinity" is returned whatever the actual value
                // is.
                if (GoalValue == 0)
                {
                    res = "Infinity";
                }
                else
                {
                    // For example, a goal of 200 and an actual of 250 give (50/200)*100 = 25, and
                    // an actual of 150 gives -25. ToString uses the current culture, so the
                    // decimal separator can vary.
                    res = (((ActualValue - GoalValue)/GoalValue)*100).ToString();
                }

                return res;
            }
        }
    }
}
