/*
 * Display names for measurements, kept as constants so every caller shows the same text.
 */
using System;

namespace IXVEVO.PC.PAL.Model
{
    public class MeasurementNames
    {
        /// <summary>
        /// This gross name states that think time is included, which sets it apart from
        /// RESPONSE_TIME; Users and Hits use mixed-case constant names.
        /// </summary>
        public const String RESPONSE_GROSS_TIME = "Response Time (including think time)";
        public const String RESPONSE_TIME = "Response Time";
        public const String TIME_IN_SYSTEM = "Time In System";
        public const String Users = "Users";
        public const String USERS_DISTRIBUTION = "Users Distribution";
        public const String Hits = "Hits";
        public const String HITS_DISTRIBUTION = "Hits Distribution";
        public const String TPS = "TPS";
    }
}
