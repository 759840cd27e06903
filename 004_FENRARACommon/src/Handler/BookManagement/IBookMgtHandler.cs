/*
 * Declares the booking-management contract: calls that return a reply object or PResult for
 * today's block data, block counts, update, delete, resend and return-request queries, plus a
 * subscription to pushed lists of ExecutionReport. The method names match the RMQSvr topic names
 * in ApiConsts.
 */
using FENRARA.Common.Model;
using FENRARA.Common.Model.BookManagement;
using FENRARA.Common.Model.Fix.Message;
using System;
using System.Collections.Generic;

namespace FENRARA.Common.Handler.BookManagement
{
    /**
    * 簿记管理
    */
    public interface IBookMgtHandler
    {
        /**
        * 查询今日的簿记数据
        */
        BlockQueryReplyPo BlockQuery(BlockQueryReq req);
        /**
        * 查询包量的件数
        */
        BlockNumQueryPo BlockNumQuery(BlockNumQueryReq req);
        /**
        * 簿记数据更新
        */
        PResult BlockUpdate(List<ExecutionReport> req);
        /**
        * 簿记数据删除
        */
        PResult BlockDelete(BlockDeleteReq req);

        /**
        * blockid重发
        */
        PResult BlockReSend(BlockReSendReq req);

        /// <summary>
        /// Callbacks receive batches as List&lt;ExecutionReport&gt;; the unsubscribe method below
        /// takes the delegate that was registered here.
        /// </summary>
        void SubscribeExecOrdersForBlock(Action<List<ExecutionReport>> onBlockCallBack);

        void UnSubscribeExecOrdersForBlock(Action<List<ExecutionReport>> onBlockCallBack);

        /**
        * 请求申请退回信息
        */
        BlockQueryReplyPo SorExecAckQuery(SorExecAckQueryParas req);
    }
}
