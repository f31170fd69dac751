namespace IXVEVO.PC.BL
{
    /// <summary>
    /// A cancellable entity.
    /// </summary>
    public interface ICancelable
    {
        /// <summary>
        /// Cancels given entity operation. The cancellation will succeed for next operations and will cancel them in the server-side
        /// <example>
        /// If "a.Cancel()" is called when the server is waiting to "b.get(),x.delete(),c.get()":
        /// the following entities will not be loaded: c
        /// haflway completed:  b+x
        /// </example>
        /// </summary>
        void Cancel();
    }
}
