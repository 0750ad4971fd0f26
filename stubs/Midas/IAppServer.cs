// Stand-in for the IAppServer interface of the Midas type library's interop assembly, which
// can't be had here. It holds only the members that KNmSanci implements.
using System;

namespace Midas
{
    public interface IAppServer
    {
        Object AS_ApplyUpdates(string ProviderName, Object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref Object OwnerData);
        Object AS_GetRecords(string ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, string CommandText, ref Object Params, ref Object OwnerData);
        Object AS_DataRequest(string ProviderName, object Data);
        Object AS_GetProviderNames();
        Object AS_GetParams(string ProviderName, ref object OwnerData);
        Object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
    }
}
