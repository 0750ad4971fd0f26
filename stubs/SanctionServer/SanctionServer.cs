// Stand-in for the application server behind ISanctionService, which can't be had here. It
// hosts ISanctionService over net.tcp, one instance per session, and computes every answer
// from what it receives. Start: mono SanctionServer.exe <port>; it runs until killed.
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using System.Threading;

using KNmSanciBD.ServiceReference;

namespace SanctionServer
{
    /// <summary>
    /// Each session's instance remembers the user name from the last non-empty ProgramLogin, and
    /// every service call other than ProgramLogin first checks it and raises a FaultException while
    /// it is unset. Packets stored by AS_ApplyUpdates sit in a static dictionary, so every session
    /// and every host in the process sees them. Most other calls just hand back or print what they
    /// receive.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class SanctionService : ISanctionService
    {
        /// <summary>
        /// Paquetes guardados por AS_ApplyUpdates, por nombre de proveedor, para todo el proceso.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> packets = new ConcurrentDictionary<string, object>();

        private string user;

        public static ServiceHost Open(int port)
        {
            var host = new ServiceHost(typeof(SanctionService));
            host.AddServiceEndpoint(typeof(ISanctionService), new NetTcpBinding(SecurityMode.None), "net.tcp://127.0.0.1:" + port + "/ISanctionService");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            var host = Open(int.Parse(args[0]));
            Console.WriteLine("SanctionServer escuchando en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        private void SesionAbierta()
        {
            if (user == null)
                throw new FaultException("No hay una sesion abierta: llame primero a ProgramLogin");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = (pDataIN != null && pDataIN.Length > 0) ? Convert.ToString(pDataIN[0]) : "";
            if (name == "")
            {
                pDataOUT = new object[0];
                pStError = "Usuario vacio";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            SesionAbierta();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pStError = "";
            return Generic(pDataIN, out pDataOUT);
        }

        public int ManejoTransac(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            pStError = "";
            return Generic(pDataIn, out pDataOut);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Generic(pArrPrograma, out pDataOUT);
        }

        public int GenerarRMT(object[] pDataIN)
        {
            SesionAbierta();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            SesionAbierta();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            SesionAbierta();
            Console.WriteLine("ActualizarSalidas: " + pStCodProg);
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            SesionAbierta();
            Console.WriteLine("AsignaEmpresa: " + string.Join(",", pDataIN));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            SesionAbierta();
            Console.WriteLine("AS_Execute: " + ProviderName + " " + CommandText + " " + Params + " " + OwnerData);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            SesionAbierta();
            packets[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            SesionAbierta();
            object packet;
            RecsOut = packets.TryGetValue(ProviderName, out packet) ? 1 : 0;
            return packet;
        }

        public object AS_GetProviderNames()
        {
            SesionAbierta();
            return string.Join(",", packets.Keys);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            SesionAbierta();
            return string.Join(",", Data);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            SesionAbierta();
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            SesionAbierta();
            return Row;
        }
    }
}
