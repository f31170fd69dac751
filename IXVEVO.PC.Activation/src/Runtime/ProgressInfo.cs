/*
 * Tracks one activity's share of overall progress as a weight and a current value, with
 * GetProgress returning current × weight / 100. Example: weight 40 at current 50 contributes 20;
 * with no weight set the contribution is 0.
 */
namespace IXVEVO.PC.Activation.Runtime
{
    internal class ProgressInfo
    {
        private double _weight;
        private int _current;

        public ProgressInfo(double weight)
        {
            this._weight = weight;
        }

        public ProgressInfo()
        {
        }

        public double GetProgress()
        {
            return (this._current * this._weight) / 100;
        }

        public double GetProgress(int current)
        {
            this._current = current;
            return GetProgress();
        }

        public int Current
        {
            get { return this._current; }
            set { this._current = value; }
        }

        public double Weight
        {
            get { return this._weight; }
            set { this._weight = value; }
        }
    }
}
