// Every job of KNmSanci, run as a client runs it, against the stand-in server hosted in this
// process. One class, so that the captured console output of the server is not shared.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;

using KNmSanciBD;
using SanctionServer;
using Xunit;

namespace KNmSanciBD.Tests
{
    /// <summary>
    /// Runs KNmSanci against a SanctionService host opened in this process on a free loopback port.
    /// xUnit builds a new instance of this class for each test and disposes it afterwards, so each
    /// test gets its own host and client. A test that needs a session calls Login first. Printed
    /// captures what the in-process server writes to the console.
    /// </summary>
    public class KNmSanciTests : IDisposable
    {
        private readonly ServiceHost host;
        private readonly KNmSanci server = new KNmSanci();

        public KNmSanciTests()
        {
            // Port 0 lets the OS pick an unused port; the listener is stopped again so that the
            // service host can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = SanctionService.Open(port);
            server.Set_Appserver("127.0.0.1", port.ToString());
        }

        public void Dispose()
        {
            server.Dispose();
            // Abort tears the host down in any state, including a host that a test has already
            // closed.
            host.Abort();
        }

        /// <summary>
        /// The server refuses an empty user, and every other call needs this session first.
        /// </summary>
        private void Login()
        {
            Object dataOut;
            String txtError;
            Assert.Equal(0, server.ProgramLogin(new Object[] { "ana" }, out dataOut, out txtError));
        }

        /// <summary>
        /// Console.Out is restored in finally, so a failing call doesn't leave later output
        /// redirected. The server runs in this process, so its Console.WriteLine lands in the
        /// writer.
        /// </summary>
        private static string Printed(Action call)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                call();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void ProgramLogin_AcceptsAUserRefusesAnEmptyOneOrATimeoutAndWrapsABadArgument()
        {
            Object dataOut;
            String txtError;
            Assert.Equal(0, server.ProgramLogin(new Object[] { "ana" }, out dataOut, out txtError));
            Assert.Equal(new Object[] { "ana" }, dataOut);

            Assert.NotEqual(0, server.ProgramLogin(new Object[] { "" }, out dataOut, out txtError));
            Assert.Equal("Usuario vacio", txtError);

            // A string where an Object[] is expected is refused with a COMException rather than a
            // return code.
            Assert.Throws<COMException>(() => server.ProgramLogin("ana", out dataOut, out txtError));

            // Once the host is closed, the failed call comes back as a nonzero code instead of an
            // exception.
            host.Close();
            Assert.NotEqual(0, server.ProgramLogin(new Object[] { "ana" }, out dataOut, out txtError));
        }

        [Fact]
        public void ACallBeforeLogin_GivesTheServerFaultText()
        {
            // Without a login the server faults, and its fault text becomes the COMException
            // message unchanged.
            var ex = Assert.Throws<COMException>(() => server.BuscarFechaServidor());
            Assert.Equal("No hay una sesion abierta: llame primero a ProgramLogin", ex.Message);
        }

        [Fact]
        public void AS_ApplyUpdates_StoresAPacketThatAS_GetRecordsReturns()
        {
            Login();
            byte[] packet = Encoding.UTF8.GetBytes("uno dos");
            Int32 errorCount, recsOut;
            Object ownerData = null;
            // The server returns null here; KNmSanci hands that back as DBNull.Value.
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Lectura", packet, 0, out errorCount, ref ownerData));

            Object parameters = DBNull.Value;
            Assert.Equal(packet, server.AS_GetRecords("Lectura", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal(1, recsOut);
            // The server never changes Params, so this empty string comes from how KNmSanci turns
            // DBNull.Value into the array it sends and back again.
            Assert.Equal("", parameters);
            // Contains rather than Equal, because the packet dictionary is static and also holds
            // providers stored by other tests.
            Assert.Contains("Lectura", (string)server.AS_GetProviderNames());
        }

        [Fact]
        public void AS_DataRequest_SendsDBNullAsOneEmptyItemAndLetsABadCastThrough()
        {
            Login();
            Assert.Equal("a,b", server.AS_DataRequest("Datos", new Object[] { "a", "b" }));
            // DBNull.Value arrives as one empty item, which joins to "". A plain string is not
            // wrapped in a COMException here, unlike the array calls below.
            Assert.Equal("", server.AS_DataRequest("Datos", DBNull.Value));
            Assert.Throws<InvalidCastException>(() => server.AS_DataRequest("Datos", "a"));
        }

        [Fact]
        public void AS_GetParamsRowRequestAndExecute_PassTheirValuesThrough()
        {
            Login();
            Object ownerData = "dueno";
            Assert.Equal("dueno", server.AS_GetParams("Datos", ref ownerData));
            Assert.Equal("fila", server.AS_RowRequest("Datos", "fila", 1, ref ownerData));

            Object parameters = "p1";
            // AS_Execute returns nothing, so the check is on the server's printed line: provider,
            // command, Params and OwnerData joined by spaces.
            Assert.Contains("Datos select p1 dueno", Printed(() => server.AS_Execute("Datos", "select", ref parameters, ref ownerData)));
        }

        [Fact]
        public void Generic_ReturnsTheValuesAndSendsDBNullAsOneEmptyItem()
        {
            Login();
            Object dataOut;
            Assert.Equal(2, server.Generic(new Object[] { "uno", "dos" }, out dataOut));
            Assert.Equal(new Object[] { "uno", "dos" }, dataOut);

            // The count is the server's pDataIN.Length, which is 1 here because DBNull.Value is
            // sent as the single item "".
            Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new Object[] { "" }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_GivesTheServerClock()
        {
            Login();
            // A one-minute window either side is enough, because server and test read the same
            // clock.
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void TheArrayCalls_ReturnTheirValuesAndWrapABadCast()
        {
            Login();
            Object[] values = { "uno", "dos" };
            Object dataOut;
            String txtError;
            Assert.Equal(2, server.EjecutarSQL(values, out dataOut, out txtError));
            Assert.Equal(values, dataOut);
            Assert.Equal(2, server.ManejoTransac(values, out dataOut, out txtError));
            Assert.Equal(values, dataOut);
            server.BuscarPathProgramaArreglo(values, "", "", "", out dataOut);
            Assert.Equal(values, dataOut);
            Assert.Equal(2, server.GenerarRMT(values));

            // For these four calls the InvalidCastException from the bad argument reaches the
            // caller wrapped in a COMException whose message names it.
            Assert.Contains("InvalidCastException", Assert.Throws<COMException>(() => server.EjecutarSQL("x", out dataOut, out txtError)).Message);
            Assert.Contains("InvalidCastException", Assert.Throws<COMException>(() => server.ManejoTransac("x", out dataOut, out txtError)).Message);
            Assert.Contains("InvalidCastException", Assert.Throws<COMException>(() => server.BuscarPathProgramaArreglo("x", "", "", "", out dataOut)).Message);
            Assert.Contains("InvalidCastException", Assert.Throws<COMException>(() => server.GenerarRMT("x")).Message);

            // Both calls return nothing, so each is checked through the line the server prints.
            Assert.Contains("ActualizarSalidas: P01", Printed(() => server.ActualizarSalidas("P01")));
            Assert.Contains("AsignaEmpresa: uno,dos", Printed(() => server.AsignaEmpresa(values)));
        }

        [Fact]
        public void ACallAfterTheServerIsGone_GivesTheInactivityText()
        {
            Login();
            host.Close();
            var ex = Assert.Throws<COMException>(() => server.BuscarFechaServidor());
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
        }

        [Fact]
        public void ACallAfterDispose_GivesACOMException()
        {
            Login();
            server.Dispose();
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        }
    }
}
