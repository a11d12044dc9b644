// Hace la parte del cliente Delphi: crea KTelviRiaBD.KTelviRia y lo llama por sus dos interfaces.
// Uso: Example.exe localhost:8523 KTelviRiaWCF usuario clave
using System;
using System.Linq;
using System.Runtime.InteropServices;
using AppServerProxy;
using Midas;

namespace Example
{
    /// <summary>
    /// Runs every call of the two interfaces against a server given on the command line and prints
    /// each result. A failing call does not stop the ones after it.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Turns a value into a single line of text, recursing into arrays. For example, object[] {
        /// "usr", 1 } gives "{usr, 1}" and a nested array gives nested braces. A null that is not
        /// an array gives "", because Convert.ToString returns an empty string for a null object.
        /// </summary>
        static string Texto(object pValor)
        {
            Array arreglo = pValor as Array;
            return arreglo == null ? Convert.ToString(pValor) : "{" + string.Join(", ", arreglo.Cast<object>().Select(Texto)) + "}";
        }

        static void Llamar(string pStNombre, Func<object> pLlamado)
        {
            // Only a COMException is caught and printed. Any other exception escapes, which ends
            // the program before the remaining calls and before the Dispose at the end of Main.
            try
            {
                Console.WriteLine(pStNombre + ": " + Texto(pLlamado()));
            }
            catch (COMException ex)
            {
                Console.WriteLine(pStNombre + ": COMException " + ex.Message);
            }
        }

        static int Main(string[] args)
        {
            object servidor = new AppServerComClient();
            // Both casts are of the same object, so calls through cliente and midas reach one
            // instance.
            IAppServerComClient cliente = (IAppServerComClient)servidor;
            IAppServer midas = (IAppServer)servidor;
            object datos, owner = "", parametros = DBNull.Value;
            string error = "";
            int n;

            // The usage line gives args[0] as host:port and args[1] as the service name. With
            // fewer than four arguments, the indexing throws before any call is made.
            cliente.Set_Appserver(args[0], args[1]);
            int login = cliente.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
            Console.WriteLine("ProgramLogin: " + login + " " + Texto(datos) + " " + error);
            // Only a result of 1 stops here. Any other value goes on to the calls.
            if (login == 1)
                return 1;

            Llamar("BuscarFechaServidor", () => cliente.BuscarFechaServidor());
            Llamar("AsignaEmpresa", () => { cliente.AsignaEmpresa(new object[] { "01", "Empresa" }); return "hecho"; });
            // The out value n is read after the call has set it, because the concatenation is
            // evaluated left to right.
            Llamar("AS_ApplyUpdates", () => Texto(midas.AS_ApplyUpdates("dspClientes", new byte[] { 1, 2, 3 }, 0, out n, ref owner)) + " " + n);
            Llamar("AS_GetRecords", () => Texto(midas.AS_GetRecords("dspClientes", -1, out n, 0, null, ref parametros, ref owner)) + " " + n + " " + owner);
            Llamar("AS_GetProviderNames", () => midas.AS_GetProviderNames());
            Llamar("Generic", () => cliente.Generic(new object[] { "SP_CLIENTES", "01" }, out datos) + " " + Texto(datos));
            Llamar("EjecutarSQL", () => cliente.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error) + " " + Texto(datos) + " " + error);
            Llamar("Localiza", () => cliente.Localiza(new object[] { "CLIENTES", "01" }, out datos, out error) + " " + Texto(datos) + " " + error);
            Llamar("BuscarPathProgramaArreglo", () => { cliente.BuscarPathProgramaArreglo(new object[] { "NOMINA", "CONTA" }, "C:/Kactus", "A", args[2], out datos); return datos; });
            Llamar("GenerarRMT", () => cliente.GenerarRMT(new object[] { "RMT", "2026" }));
            Llamar("ActualizarSalidas", () => { cliente.ActualizarSalidas("NOMINA"); return "hecho"; });
            ((IDisposable)servidor).Dispose();
            return 0;
        }
    }
}
