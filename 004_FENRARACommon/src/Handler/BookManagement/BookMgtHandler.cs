/*
 * Singleton that forwards block query, update, delete, resend and SOR ack requests to ClientApi
 * and returns its replies unchanged. It also relays pushed execution-report lists to callbacks
 * through one ClientApi subscription that reads a local event on each push.
 */
using System.Collections.Generic;

namespace FENRARA.Common.Handler.BookManagement
{
    using FENRARA.Common.Api;
    using FENRARA.Common.Model.BookManagement;
    using FENRARA.Common.Model.Fix.Message;
    using System;

    public class BookMgtHandler : IBookMgtHandler
    {
        private static BookMgtHandler bookMgtHandler = new BookMgtHandler();
        bool isSubscribeExecOrdersForBlock = false;
        

        public static IBookMgtHandler Instance
        {
            get { return bookMgtHandler; }
        }

        private event Action<List<ExecutionReport>> OnBlockOrder;

        private BookMgtHandler() { }
        

        public BlockQueryReplyPo BlockQuery(BlockQueryReq req)
        {
            return ClientApi.Instance.BlockQuery(req);

        }

        public BlockNumQueryPo BlockNumQuery(BlockNumQueryReq req)
        {
            return ClientApi.Instance.BlockNumQuery(req);
        }

        
        public PResult BlockUpdate(List<ExecutionReport> req)
        {
            return ClientApi.Instance.BlockUpdate(req);
        }

        
        public PResult BlockDelete(BlockDeleteReq req)
        {
            return ClientApi.Instance.BlockDelete(req);
        }

        
        public PResult BlockReSend(BlockReSendReq req)
        {
            return ClientApi.Instance.BlockReSend(req);
        }
        
        public void SubscribeExecOrdersForBlock(Action<List<ExecutionReport>> onBlockCallBack)
        {
            // Each call adds the callback even if it is already there, so adding it twice delivers
            // every list twice.
            if (onBlockCallBack != null)
            {
                this.OnBlockOrder += onBlockCallBack;
            }

            if (!this.isSubscribeExecOrdersForBlock)
            {
                // Made on the first call only; the lambda reads OnBlockOrder at push time, so
                // later additions and removals take effect without subscribing again.
                ClientApi.Instance.SubscribeExecOrdersForBlock(reports => this.OnBlockOrder?.Invoke(reports));
                this.isSubscribeExecOrdersForBlock = true;
            }
        }

        public void UnSubscribeExecOrdersForBlock(Action<List<ExecutionReport>> onBlockCallBack)
        {
            // Removes one registration of the callback; the ClientApi subscription stays in place
            // even when no callbacks remain.
            if (onBlockCallBack != null && this.OnBlockOrder != null)
            {
                this.OnBlockOrder -= onBlockCallBack;
            }
        }

        public BlockQueryReplyPo SorExecAckQuery(SorExecAckQueryParas req)
        {
            return ClientApi.Instance.SorExecAckQuery(req);
        }
    }
}
