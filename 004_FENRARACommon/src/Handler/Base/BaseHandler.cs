/*
 * Singleton that relays server clear notifications and a load-data flag to registered callbacks.
 * Init adds a ClearPo callback and, while isSubscribeForBase is false, subscribes Instance_OnClear
 * to ClientApi. A clear whose IsClear is "Y" makes the market-exec, MD and TBook handlers run
 * UnSubscribeAll(true) before the callbacks are called. Reset raises that same path locally, and
 * UnSubscribeAll drops every callback.
 */
namespace FENRARA.Common.Handler.Base
{
    using FENRARA.Common.Api;
    using FENRARA.Common.Handler.MarketExec;
    using FENRARA.Common.Handler.Price;
    using FENRARA.Common.Handler.TBook;
    using FENRARA.Common.Model.Base;
    using System;
    using System.Linq;
    using System.Threading;

    public class BaseHandler : IBaseHandler
    {
        private static IBaseHandler baseHandler = new BaseHandler();
        bool isSubscribeForBase = false;
        private TPartydealerInfo _cacheDealerInfo;
        private bool _loadData = false;

        private event Action<bool> OnDataComplete;

        private BaseHandler() { }

        public static IBaseHandler Instance
        {
            get { return baseHandler; }
        }

        public void SetLoadDataStatus(bool loadData)
        {
            // Only callbacks already added through SubscribeLoadDataStatus receive the value;
            // nothing replays it to ones added later.
            _loadData = loadData;
            OnDataComplete?.Invoke(loadData);
        }

        public void SubscribeLoadDataStatus(Action<bool> onLoadData)
        {
            if (onLoadData != null)
            {
                this.OnDataComplete += onLoadData;
            }
        }

        private event Action<ClearPo> OnClear;

        public void UnSubscribeAll(bool isSubscribe)
        {
            if (this.OnClear != null)
            {
                this.OnClear = null;
            }

            // Passing true stops the next Init from subscribing to ClientApi again; passing false
            // lets it subscribe anew.
            this.isSubscribeForBase = isSubscribe;
        }

        public void UnSubscribe(Action<ClearPo> onClearCallBack)
        {
            if (this.OnClear != null && onClearCallBack != null)
            {
                this.OnClear -= onClearCallBack;
            }
        }

        public void Init(Action<ClearPo> onClearCallBack)
        {
            if (onClearCallBack != null)
            {
                // Delegate equality (same method and same target) keeps one handler from being
                // added twice.
                if (this.OnClear == null || !this.OnClear.GetInvocationList().Contains(onClearCallBack))
                {
                    this.OnClear += onClearCallBack;
                }
            }

            // The lock makes the flag check and set atomic among concurrent Init calls, so they
            // make one ClientApi subscription between them.
            lock (this)
            {
                if (!this.isSubscribeForBase)
                {
                    this.isSubscribeForBase = true;
                    ClientApi.Instance.SubscribeBaseClear(Instance_OnClear);
                }
            }

        }

        public void Reset()
        {
            try
            {
                // Blocks the caller for three seconds, then runs the same path as a server clear
                // with IsClear "Y"; any exception is caught and not passed on.
                Thread.Sleep(3000);
                ClearPo orderMgtClearPo = new ClearPo { IsClear = "Y" };
                Instance_OnClear(orderMgtClearPo);
            }
            catch (Exception)
            {
                      
            }
        }

        private void Instance_OnClear(ClearPo clearPo)
        {
            if (clearPo != null && "Y".Equals(clearPo.IsClear))
            {
                MarketExecHandler.Instance.UnSubscribeAll(true);
                MDHandler.Instance.UnSubscribeAll(true);
                TBookHandler.Instance.UnSubscribeAll(true);
            }
            // Runs even when clearPo is null or its IsClear is not "Y"; only the handler resets
            // above depend on "Y".
            OnClear?.Invoke(clearPo);
        }

        public TPartydealerInfo searchqueryPartyDealerInfoForBase(PartydealerReq request)
        {
            return ClientApi.Instance.searchqueryPartyDealerInfoForBase(request);
        }
    }
}
