/*
 * Names the system-wide events a checker run sets to report the input desktop: Default, other, or
 * failure.
 */
namespace IXVEVO.ALM.Lab.Agent.DesktopChecker
{
    public class Constants
    {
        public const string EventNameDesktopDefault = @"Global\AlmLabHostDesktopDefault";
        public const string EventNameDesktopOther = @"Global\AlmLabHostDesktopOther";
        /// <summary>
        /// Set only when an exception is thrown; a failed name lookup sets the Other event instead.
        /// </summary>
        public const string EventNameDesktopError = @"Global\AlmLabHostDesktopError";
    }
}
