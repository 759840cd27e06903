/*
 * Collects operation records in memory and sends them to the server in batches. AddRecord appends
 * under a lock and, on its first call, starts the Quartz scheduler through Init. SendRecord takes
 * a snapshot of the pending list and sends it as one "insert" request via ClientApi. On a "0000"
 * reply it removes the sent records; on any other reply, or no reply, it leaves them for a later
 * attempt. Close clears the scheduler's jobs and triggers.
 */
using FENRARA.Common.Api;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Utils;
using FENRARA.Common.Utils.Quartz;
using System.Collections.Generic;

namespace FENRARA.Common.Handler.OperationRecord
{
    public class OperationRecordHandler : IOperationRecordHandler
    {
        private static IOperationRecordHandler server = new OperationRecordHandler();
        /// <summary>
        /// Pending records, changed only under recordLock.
        /// </summary>
        private static List<OperationRecordPo> operationRecordPos = new List<OperationRecordPo>();
        private static bool schedulerStarted = false;
        private static readonly object recordLock = new object();

        private OperationRecordHandler() { }

        public static IOperationRecordHandler Instance
        {
            get
            {
                return server;
            }
        }
      
        public void SendRecord()
        {
            if (operationRecordPos != null && operationRecordPos.Count > 0)
            {
                List<OperationRecordPo> batch;
                lock (recordLock)
                {
                    // The copy lets the send run outside the lock, so AddRecord is not blocked
                    // during the network call.
                    batch = new List<OperationRecordPo>(operationRecordPos);
                }
                var rst = sendRecord(batch); 
                // Only code "0000" counts as success; a null reply is logged as "not reply".
                if (rst != null&&rst.Code== "0000")
                {
                    LogHelper.Info("send record success record count:{0}", batch.Count);
                    // Removes only the records that were sent; records added meanwhile stay for the next run.
                    lock (recordLock)
                    {
                        operationRecordPos.RemoveAll(batch.Contains);
                    }
                }
                else
                {
                    LogHelper.Info("send record fail,fail message:{0}",rst!=null?(rst.Code+" "+rst.Msg):"not reply");
                }
            }
            else {
                LogHelper.Info("no record need send");
            }
          
        }
        private BaseReplyPo sendRecord(List<OperationRecordPo> batch)
        {
            OperationRecordReq req = new OperationRecordReq(); 
            req.action = "insert";
            req.data = batch;
            return ClientApi.Instance.sendRecord(req); 
        }

        public void AddRecord(OperationRecordPo po)
        {
            // Starts the scheduler lazily on the first record, and only once per process unless
            // schedulerStarted is reset.
            if (!schedulerStarted)
            {
                Init();
                schedulerStarted = true;
            }
            lock (recordLock)
            {
                operationRecordPos.Add(po);
            }
        }

        public void Init() {
            QuartzUtils.Instance.Start(); 
        }
        /// <summary>
        /// Clears jobs and triggers but does not reset schedulerStarted, so a later AddRecord will
        /// not call Init again.
        /// </summary>
        public void Close()
        {
            QuartzUtils.Instance.ClearJobTrigger();
        }
    }
}
