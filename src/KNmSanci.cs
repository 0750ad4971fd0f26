/*
 * Exposes a WCF sanction service to COM clients as an in-process component. Each public method
 * casts the loosely typed COM arguments to the object arrays the service contract expects. It
 * forwards them over the single channel held in com and hands results back through return values
 * and out parameters. Set_Appserver must run first to build that channel, and ProgramLogin keeps
 * its input so InicializaServer can later rebuild the channel and log in again with the same data.
 * The AS_ provider methods other than AS_Execute retry once after a CommunicationException; most
 * other failures surface as a COMException, and Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

using KNmSanciBD.ServiceReference;
using KactusDiscovery;

namespace KNmSanciBD
{
    /// <summary>
    /// Interface para acceso del componente COM al servicio WCF
    /// </summary>
    [Guid("94E59A1F-689E-4DDA-82E6-21B06B706642")]
    [ComVisible(true)]
    public interface IKNmSanci
    {
        /// <summary>
        /// Has to be called before any other member, because it creates the channel every other
        /// method forwards to; calling it again replaces that channel.
        /// </summary>
        void Set_Appserver(string host, string port);
        /// <summary>
        /// The input passed here is kept and replayed whenever an AS_ method reconnects after a
        /// communication failure.
        /// </summary>
        Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
        Int32 Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();

        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);
        Int32 GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
        Int32 ManejoTransac(Object pDataIn, out Object pDataOut, out String pStError);
    }
    /// <summary>
    /// Clase del componente COM implementacion de la interface IKNmSanci.
    /// </summary>
    [Guid("AE0F052C-A33D-4E0D-B41D-B1D869F048F9")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [ProgId("KNmSanciBD.KNmSanci")]
    public class KNmSanci : Midas.IAppServer, IKNmSanci, IDisposable
    {
        /// <summary>
        /// instancia del "channel" WCF para comunicación con el servicio
        /// </summary>
        private ISanctionService com;

        /// <summary>
        /// Last input given to ProgramLogin; InicializaServer sends it again to log in on a rebuilt
        /// channel.
        /// </summary>
        private Object g_data_in;
        /// <summary>
        /// Output of the replayed login in InicializaServer; only kept so the out parameter has
        /// somewhere to go.
        /// </summary>
        private Object g_data_out;
        /// <summary>
        /// Error text from the replayed login, used as the COMException message when that login
        /// returns a nonzero code.
        /// </summary>
        private String g_Txterror;
        /// <summary>
        /// Endpoint recorded by Set_Appserver so InicializaServer can build a new channel to the
        /// same host and port.
        /// </summary>
        private String g_host;
        private String g_port;

        /// <summary>
        /// Forwards a delta to the service and returns its result; a null result is replaced by
        /// DBNull.Value so a COM caller receives a null variant rather than an empty one.
        /// </summary>
        public Object AS_ApplyUpdates(string ProviderName, Object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref Object OwnerData)
        {
            try
            {
                Object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                    return DBNull.Value;
                else
                    return obj;
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so this handler must stay
                // ahead of the next one, or service-side faults would trigger a reconnect instead
                // of reaching the caller with the server's message.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Rebuilds the channel, logs in again with the stored login data, then repeats the
                // call once; if the repeated call throws, the sibling catch blocks below do not
                // handle it.
                InicializaServer();
                Object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                    return DBNull.Value;
                else
                    return obj;
            }
            catch (TimeoutException ex)
            {
                // TimeoutException is not a CommunicationException, so timeouts are never retried;
                // the caller gets the exception type name and the inactivity text.
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                // Any other error is reported as its type name followed directly by its message,
                // with no separator.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_GetRecords(string ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, string CommandText, ref Object Params, ref Object OwnerData)
        {
            // A null command becomes an empty string, and DBNull params become an empty string
            // that the next step wraps.
            if (CommandText == null)
                CommandText = "";
            if (Params is System.DBNull)
                Params = "";

            Object[] __Params;
            // The contract takes an object array, so a single value is wrapped: Params = 5 is sent
            // as { 5 }, and a DBNull is sent as { "" }.
            if (Params is Object[])
                __Params = (System.Object[])Params;
            else
            {
                __Params = new Object[1];
                __Params[0] = Params;
            }

            try
            {
                Object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref __Params, ref OwnerData);
                // Whatever the service wrote back into __Params is not passed on; the caller's
                // Params is reset to an empty string after every successful call.
                Params = "";
                return obj;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Same single reconnect and retry as AS_ApplyUpdates, reusing the already wrapped
                // parameter array.
                InicializaServer();
                Object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref __Params, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_DataRequest(string ProviderName, object Data)
        {
            Object[] __Data;
            // Data must already be an object array unless it is DBNull, which is sent as the
            // one-element array { "" }.
            if (!(Data is System.DBNull))
                __Data = (System.Object[])Data;
            else
            {
                __Data = new Object[1];
                __Data[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, __Data);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and repeats the request once with the same array.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, __Data);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_GetProviderNames()
        {
            try
            {
                // The provider list is returned as the service gives it; unlike AS_ApplyUpdates, a
                // null result is not turned into DBNull.
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Row is passed through as is, without the array wrapping applied to Params and Data.
        /// </summary>
        public Object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Unlike the other AS_ methods, a CommunicationException is not retried here; only
                // its message reaches the caller.
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)
        {
            try
            {
                // Stored before the cast, so a later reconnect replays exactly what the caller
                // passed, even if this call then fails.
                g_data_in = p_data_in;
                // The login input must be an object array; anything else fails the cast and
                // reaches the final catch as a COMException carrying only the message.
                Object[] pDataIN = (System.Object[])p_data_in;
                Object[] pDataOUT;
                Int32 vValor = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return vValor;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Communication failures during login are not retried and reach the caller with
                // their message alone.
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                // A timeout is the one failure reported through the return value: -1, a boxed 0 as
                // output and the timeout message as error text. InicializaServer treats that -1 as
                // a failed login and throws with this text.
                p_data_out = 0;
                p_txtError = ex.Message;
                return -1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public Int32 Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] __pDataIN;
            // A DBNull input from COM becomes the one-element array { "" }; anything else must
            // already be an object array.
            if (pDataIN is System.DBNull)
            {
                __pDataIN = new Object[1];
                __pDataIN[0] = "";
            }
            else
                __pDataIN = (System.Object[])pDataIN;
            try
            {
                Object[] __pDataOUT;
                Int32 obj;
                obj = com.Generic(__pDataIN, out __pDataOUT);
                pDataOUT = __pDataOUT;
                return obj;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Communication failures here are not retried and are reported with the inactivity
                // message instead of their own text.
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // From here on, each method reports communication failures and timeouts the same
                // way, with the type name, two spaces and the inactivity text.
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void ActualizarSalidas(String pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT)
        {
            try
            {
                // pArrPrograma must be an object array; a failed cast happens inside the try, so
                // it is reported through the final catch with its type name.
                Object[] _pArrPrograma = (Object[])pArrPrograma;
                Object[] obj;
                com.BuscarPathProgramaArreglo(_pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out obj);
                // The service's output array is handed back as a plain object so COM receives it
                // through a variant.
                pDataOUT = obj;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public Int32 GenerarRMT(Object pDataIN)
        {
            try
            {
                // A non-array input fails this cast and is reported like any other unexpected
                // error.
                Object[] __pDataIN = (System.Object[])pDataIN;
                return com.GenerarRMT(__pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                Object[] __pDataIN = (System.Object[])pDataIN;
                com.AsignaEmpresa(__pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError)
        {
            try
            {
                // The same array precondition applies; the error text set by the service is passed
                // straight through pStError.
                Object[] _pDataIN = (Object[])pDataIN;
                Object[] _pDataOUT;
                Int32 obj = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return obj;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public Int32 ManejoTransac(Object pDataIn, out Object pDataOut, out String pStError)
        {
            try
            {
                // Input, output and error text follow the same pattern as EjecutarSQL, including
                // the array cast and the out parameters.
                Object[] __pDataIn = (Object[])pDataIn;
                Object[] __pDataOut;
                Int32 obj;
                obj = com.ManejoTransac(__pDataIn, out __pDataOut, out pStError);
                pDataOut = __pDataOut;
                return obj;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Text shown for timeouts, and in most non-AS_ methods for communication failures; some
        /// handlers put two spaces before it and others join it directly to the type name.
        /// </summary>
        private String InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Recovery step for the AS_ retry handlers: it rebuilds the channel to the stored endpoint
        /// and replays the stored login. Any nonzero login result, including the -1 returned on
        /// timeout, ends the retry with a COMException carrying the server's error text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) != 0)
                throw new COMException(g_Txterror);
        }
        /// <summary>
        /// The address values are stored so that InicializaServer can rebuild the channel later.
        /// Every call goes through the new channel from this point on; the previous one is aborted.
        /// </summary>
        public void Set_Appserver(String host, String port)
        {
            g_host = host;
            g_port = port;

            if (com != null)
                ((IClientChannel)com).Abort();
            // The channel is also cast to IClientChannel for Abort, Close and the Faulted event,
            // so it has to implement both interfaces.
            com = new ServiceWrapper<ISanctionService>(host, port).Channel;
            ((IClientChannel)com).Faulted += OnChannelFaulted;
        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #region " IDisposable Support "
        public void Dispose()
        {
            // Does nothing when Set_Appserver never ran and no channel exists.
            if (com != null)
            {
                // A faulted channel is aborted because WCF's Close throws on a faulted channel; in
                // any other state Close ends the session normally.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }

        #endregion
    }
}
