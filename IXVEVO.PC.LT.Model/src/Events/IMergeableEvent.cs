namespace IXVEVO.PC.LT.Model.Events
{
    /// <summary>
    /// Lets a newer event be folded into an existing one.
    /// </summary>
    public interface IMergeableEvent
    {
        /// <summary>
        /// Check if this instance of LTEvent can be merged with another (ignoring the UTCTime)
        /// </summary>
        /// <param name="anotherEvent">the incoming new event, to be potentially merged with the existing one</param>
        /// <returns>true if can be merged with the incoming event</returns>
        bool CanMergeWith(LTEvent anotherEvent);

        /// <summary>
        /// Call only after CanMergeWith returned true for the same event.
        /// </summary>
        void Merge(LTEvent anotherEvent);
    }
}
