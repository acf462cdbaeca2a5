/*
 * Plain data carrier that gathers a job's identity, its scheduler settings and one step's details
 * into a single flat record with only properties and no behaviour. Most value fields are nullable,
 * so a missing scheduler or step can stay null instead of taking a default. The property name
 * prefixes split the fields into job, scheduler and step groups.
 */
using Microsoft.VisualBasic;
using System;
using static ERP.Constants.EnumsERP;

namespace Pritetra.WelneDor.DTOSmo
{
   public class JobDTO
    {
        /// <summary>
        /// The identifier is a non-nullable Guid, so a new instance starts with Guid.Empty until it
        /// is set.
        /// </summary>
        public System.Guid JobID { get; set; }
        public string JobName { get; set; }
        public string JobCategory { get; set; }
        public Nullable<int> JobCategoryID { get; set; }
        public string JobCurrentRunStep { get; set; }
        public string JobDescription { get; set; }
        public Nullable<byte> JobJobIsEnabled { get; set; }
        public Nullable<int> JobCantidad { get; set; }
        public Nullable<VariantType> JobLastRunDate { get; set; }
        /// <summary>
        /// The Scheduler properties describe the schedule attached to the job; all are nullable, so
        /// a job without a schedule leaves them null.
        /// </summary>
        public string SchedulerName { get; set; }
        public Nullable<int> SchedulerID { get; set; }
        public Nullable<VariantType> SchedulerActiveEndDate { get; set; }
        public Nullable<VariantType> SchedulerActiveEndTimeOfDay { get; set; }
        public Nullable<VariantType> SchedulerActiveStartDate { get; set; }
        public Nullable<VariantType> SchedulerActiveStartTimeOfDay { get; set; }
        public Nullable<int> SchedulerDatabaseEngineEdition { get; set; }
        public Nullable<System.DateTime> SchedulerDateCreated { get; set; }
        public Nullable<bool> SchedulerExecuteForScalar { get; set; }
        public Nullable<int> SchedulerFrequencyInterval { get; set; }
        public Nullable<int> SchedulerFrequencyRecurrenceFactor { get; set; }
        public Nullable<int> SchedulerFrequencyRelativeIntervals { get; set; }
        public Nullable<int> SchedulerFrequencySubDayInterval { get; set; }
        public Nullable<int> SchedulerFrequencySubDayTypes { get; set; }
        public Nullable<int> SchedulerFrequencyTypes { get; set; }
        public Nullable<int> SchedulerIsEnabled { get; set; }
        public Nullable<int> SchedulerIsTouched { get; set; }
        public Nullable<int> SchedulerJobCount { get; set; }
        public Nullable<int> SchedulerObjectInSpace { get; set; }
        public Nullable<int> SchedulerState { get; set; }
        /// <summary>
        /// The Step properties hold the name, command, target database and last-run figures of a
        /// single step, not a collection of steps.
        /// </summary>
        public string StepName { get; set; }
        public string StepCommand { get; set; }
        public Nullable<int> StepCommandExecutionSuccessCode { get; set; }
        public string StepDatabaseName { get; set; }
        public Nullable<VariantType> StepLastRunDate { get; set; }
        public Nullable<int> StepLastRunDuration { get; set; }
        public Nullable<int> StepLastRunOutcome { get; set; }
        public Nullable<int> StepLastRunRetries { get; set; }
        public string DescriptionRol { get; set; }
    }
}
