// Plays the part of the COM client program that hosts KNmSanci. There is no COM here, so it
// creates the class directly. Use: mono Client.exe <host> <port> <user> [value...]
using System;
using System.Linq;
using System.Text;

using KNmSanciBD;

namespace Client
{
    /// <summary>
    /// Runs one KNmSanci object through a session from the command line. It points the object at
    /// the server given by the first two arguments and logs in with the third. It stops with the
    /// login code if that code is not zero. After login it prints the server date and sends the
    /// remaining arguments through Generic. It then stores those arguments, joined with spaces, as
    /// UTF-8 bytes under the provider "Valores", and prints what AS_GetRecords gives back for that
    /// provider, decoded as UTF-8.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // These are the arguments after host, port and user; with exactly three arguments this
            // is an empty array, and Generic receives no items.
            Object[] values = args.Skip(3).ToArray<Object>();
            using (var server = new KNmSanci())
            {
                server.Set_Appserver(args[0], args[1]);

                Object dataOut;
                String txtError;
                Int32 login = server.ProgramLogin(new Object[] { args[2] }, out dataOut, out txtError);
                Console.WriteLine("ProgramLogin: " + login + " [" + string.Join(",", (Object[])dataOut) + "] " + txtError);
                if (login != 0)
                    return login;

                Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());

                server.Generic(values, out dataOut);
                Console.WriteLine("Generic: " + string.Join(",", (Object[])dataOut));

                Int32 errorCount;
                Object ownerData = null;
                server.AS_ApplyUpdates("Valores", Encoding.UTF8.GetBytes(string.Join(" ", values)), 0, out errorCount, ref ownerData);
                Int32 recsOut;
                Object parameters = DBNull.Value;
                Object packet = server.AS_GetRecords("Valores", -1, out recsOut, 0, null, ref parameters, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + Encoding.UTF8.GetString((byte[])packet));
            }
            return 0;
        }
    }
}
