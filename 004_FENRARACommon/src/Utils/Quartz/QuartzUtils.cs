using Quartz;
using Quartz.Impl;
using System.Collections.Generic;

namespace FENRARA.Common.Utils.Quartz
{
    /// <summary>
    /// Holds the Quartz scheduler that runs RecordJob, which sends the batched operation records,
    /// every RecordIntervalSeconds, the first time one interval after Start.
    /// </summary>
    public class QuartzUtils
    {
        private const int RecordIntervalSeconds = 30;

        private static readonly QuartzUtils instance = new QuartzUtils();

        private IScheduler scheduler;

        private QuartzUtils() { }

        public static QuartzUtils Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Schedules RecordJob (replacing an earlier schedule of it) and starts the scheduler.
        /// </summary>
        public void Start()
        {
            scheduler = new StdSchedulerFactory().GetScheduler().Result;
            IJobDetail job = JobBuilder.Create<RecordJob>().WithIdentity("RecordJob").Build();
            ITrigger trigger = TriggerBuilder.Create()
                .WithIdentity("RecordTrigger")
                .StartAt(DateBuilder.FutureDate(RecordIntervalSeconds, IntervalUnit.Second))
                .WithSimpleSchedule(x => x.WithIntervalInSeconds(RecordIntervalSeconds).RepeatForever())
                .Build();
            scheduler.ScheduleJob(job, new List<ITrigger> { trigger }, true).Wait();
            scheduler.Start().Wait();
        }

        /// <summary>
        /// Removes every job and trigger, so RecordJob no longer runs.
        /// </summary>
        public void ClearJobTrigger()
        {
            if (scheduler != null)
            {
                scheduler.Clear().Wait();
            }
        }
    }
}
