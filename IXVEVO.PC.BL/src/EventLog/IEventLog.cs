using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.EventLog
{
    using static Api.Filter;

    /// <summary>
    /// Represents event log from the system.
    /// </summary>
    public interface IEventLog : IEntity
    {
        /// <summary>
        ///     Gets or sets the action.
        /// </summary>
        /// <value>
        ///     The action.
        /// </value>
        string Action { get; set; }

        /// <summary>
        ///     Gets or sets the category.
        /// </summary>
        /// <value>
        ///     The category.
        /// </value>
        string Category { get; set; }

        /// <summary>
        ///     Gets or sets the context.
        /// </summary>
        /// <value>
        ///     The context.
        /// </value>
        string Context { get; set; }

        /// <summary>
        ///     Gets or sets the creation time.
        /// </summary>
        /// <value>
        ///     The creation time.
        /// </value>
        string CreationTime { get; set; }

        /// <summary>
        ///     Gets or sets the description.
        /// </summary>
        /// <value>
        ///     The description.
        /// </value>
        string Description { get; set; }

        /// <summary>
        ///     Gets or sets the type of the event.
        /// </summary>
        /// <value>
        ///     The type of the event.
        /// </value>
        string EventType { get; set; }

        /// <summary>
        ///     Gets or sets the module.
        /// </summary>
        /// <value>
        ///     The module.
        /// </value>
        string Module { get; set; }

        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        /// <value>
        ///     The name.
        /// </value>
        string Name { get; set; }

        /// <summary>
        ///     Gets or sets the owner.
        /// </summary>
        /// <value>
        ///     The owner.
        /// </value>
        string Owner { get; set; }

        /// <summary>
     /// Gets or sets the project UId.
     /// </summary>
     /// <value>
     /// The project UId.
     /// </value>
        string ProjectUId { get; set; }

        /// <summary>
        ///     Gets or sets the source.
        /// </summary>
        /// <value>
        ///     The source.
        /// </value>
        string Source { get; set; }

        /// <summary>
        ///     Gets or sets the type of the sub module.
        /// </summary>
        /// <value>
        ///     The type of the sub module.
        /// </value>
        string SubModule { get; set; }

        /// <summary>
        ///     Gets or sets the flow context.
        /// </summary>
        /// <value>
        ///     The flow context.
        /// </value>
        string FlowContext { get; set; }
    }
}
