/*
 * Quartz job that calls OperationRecordHandler.Instance.SendRecord on each firing and completes
 * once that call returns.
 */
using FENRARA.Common.Handler.OperationRecord;
using Quartz;
using System.Threading.Tasks;

namespace FENRARA.Common.Utils.Quartz
{
    public class RecordJob : IJob
    {
        public async Task Execute(IJobExecutionContext context)
        {
            OperationRecordHandler.Instance.SendRecord();
        }
    }
}
