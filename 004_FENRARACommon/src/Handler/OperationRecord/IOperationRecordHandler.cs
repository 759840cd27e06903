/*
 * Client operation-log contract: AddRecord takes an OperationRecordPo, and SendRecord takes no
 * arguments.
 */
using FENRARA.Common.Model.Base;

namespace FENRARA.Common.Handler.OperationRecord
{
    /// <summary>
    /// 客户端主动发送的操作日志信息
    /// </summary>
    public interface IOperationRecordHandler
    {
        void AddRecord(OperationRecordPo po);

        void SendRecord();
    }
}
