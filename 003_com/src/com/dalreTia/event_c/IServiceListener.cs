using System.Collections.Generic;
using com.adaptiveMQ3.service;
namespace com.dalreTia.event_c
{
    /// <summary>
    /// Callback contract: added and closed services arrive as ServiceInfo lists, plus a
    /// parameterless onInitComplet.
    /// </summary>
    public interface IServiceListener
    {
        void onServerAdd(List<ServiceInfo> infoList);

        void onServerClose(List<ServiceInfo> infoList);

        void onInitComplet();
    }
}
