// Stand-in for KTelviRiaWCF, the product's application server, which can't be had here.
// It serves AppServerProxy.ServiceReference.IAppServerService over net.tcp, one instance per session,
// and computes each answer from the request; it has no database behind it.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using AppServerProxy.ServiceReference;

namespace KTelviRiaWCF
{
    // Mono only sends a plain FaultException's text when exception details are included.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KTelviRia : IAppServerService
    {
        static readonly ConcurrentDictionary<string, object> Paquetes = new ConcurrentDictionary<string, object>();
        static int Logins;
        public static string Empresa;
        public static string Salida;

        public static void Main(string[] args)
        {
            Abrir(args.Length > 0 ? int.Parse(args[0]) : 8523);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Abre el servicio en net.tcp://localhost:{pPuerto}/KTelviRiaWCF.</summary>
        public static ServiceHost Abrir(int pPuerto)
        {
            string direccion = "net.tcp://localhost:" + pPuerto + "/KTelviRiaWCF";
            ServiceHost host = new ServiceHost(typeof(KTelviRia));
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None), direccion);
            host.Open();
            Console.WriteLine(direccion);
            return host;
        }

        static string Texto(params object[] pValores)
        {
            return string.Join(" ", pValores.Select(v => v is Array ? "{" + Texto(((Array)v).Cast<object>().ToArray()) + "}"
                : v == null ? "null" : "'" + v + "'"));
        }

        static string Registrar(string pStOperacion, params object[] pValores)
        {
            string linea = pStOperacion + " " + Texto(pValores);
            Console.WriteLine(linea);
            return linea;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            Paquetes[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            OwnerData = Registrar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            object paquete;
            if (!Paquetes.TryGetValue(ProviderName, out paquete))
                throw new FaultException("No hay datos para el proveedor " + ProviderName);
            RecsOut = 1;
            return paquete;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Registrar("AS_DataRequest", ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            return string.Join(",", Paquetes.Keys.OrderBy(k => k));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Registrar("AS_GetParams", ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Registrar("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            OwnerData = Registrar("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("ProgramLogin", pDataIN);
            string usuario = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            pDataOUT = null;
            pStError = "";
            if (usuario == "")
            {
                pStError = "El usuario es requerido";
                return 1;
            }
            pDataOUT = new object[] { usuario, Interlocked.Increment(ref Logins) };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
            Salida = pStCodProg;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)(pStParams + "/" + p + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", pDataIN);
            Empresa = Texto(pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            if (Convert.ToString(pDataIN[0]).Trim() == "")
            {
                pStError = "La sentencia SQL está vacía";
                return 1;
            }
            return pDataIN.Length;
        }

        public int Localiza(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Registrar("Localiza", pDataIn);
            pDataOut = pDataIn;
            pStError = "";
            return pDataIn.Length;
        }
    }
}
