using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServerProxy;
using KTelviRiaWCF;
using Midas;
using Xunit;

namespace TelviriaCO.Tests
{
    /// <summary>
    /// Llama a AppServerComClient como el cliente Delphi, contra el stand-in de KTelviRiaWCF abierto en este proceso.
    /// </summary>
    public class AppServerComClientTests : IDisposable
    {
        readonly int puerto;
        ServiceHost host;
        readonly AppServerComClient servidor = new AppServerComClient();
        /// <summary>
        /// Both properties return the same object, matching the casts a COM caller would make.
        /// </summary>
        IAppServerComClient cliente { get { return servidor; } }
        IAppServer midas { get { return servidor; } }
        /// <summary>
        /// owner starts as "x" so that echoed values can be recognised in the expected strings at
        /// 341 and 342.
        /// </summary>
        object datos, owner = "x", parametros = DBNull.Value;
        string error;
        int n;

        public AppServerComClientTests()
        {
            // Binding to port 0 lets the system choose a free port. The listener is stopped before
            // the host opens on that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = KTelviRia.Abrir(puerto);
        }

        public void Dispose()
        {
            // Abort tears the host down at once instead of waiting for open sessions to end.
            host.Abort();
        }

        int Conectar(string pStUsuario)
        {
            cliente.Set_Appserver("localhost:" + puerto, "KTelviRiaWCF");
            return cliente.ProgramLogin(new object[] { pStUsuario, "pwd" }, out datos, out error);
        }

        void Reabrir()
        {
            // Sessions on the old host end here, so the client's next call meets a closed channel.
            host.Close();
            host = KTelviRia.Abrir(puerto);
        }

        [Fact]
        public void ProgramLogin_AceptaUsuarioYRechazaVacio()
        {
            Assert.Equal(0, Conectar("usr"));
            Assert.Equal("usr", ((object[])datos)[0]);
            Assert.Equal(1, Conectar(""));
            Assert.Equal("El usuario es requerido", error);
        }

        [Fact]
        public void LlamadosDelProveedor()
        {
            Conectar("usr");
            Assert.Equal(DBNull.Value, midas.AS_ApplyUpdates("dspProv", new byte[] { 1, 2 }, 0, out n, ref owner));
            Assert.Equal(new byte[] { 1, 2 }, midas.AS_GetRecords("dspProv", -1, out n, 0, null, ref parametros, ref owner));
            Assert.Equal(1, n);
            Assert.Equal("AS_GetRecords 'dspProv' '-1' '0' '' {''}", owner);
            // Contains is used rather than equality because other tests add providers, such as
            // dspRe, to the shared static dictionary.
            Assert.Contains("dspProv", (string)midas.AS_GetProviderNames());
            owner = "x";
            Assert.Equal("AS_GetParams 'dspProv' 'x'", midas.AS_GetParams("dspProv", ref owner));
            Assert.Equal("AS_RowRequest 'dspProv' 'fila' '2' 'x'", midas.AS_RowRequest("dspProv", "fila", 2, ref owner));
            Assert.Equal("AS_DataRequest 'dspProv' {''}", midas.AS_DataRequest("dspProv", DBNull.Value));
            midas.AS_Execute("dspProv", "UPDATE", ref parametros, ref owner);
            Assert.Equal("AS_Execute 'dspProv' 'UPDATE' '' 'x'", owner);
        }

        [Fact]
        public void LlamadosDelCliente()
        {
            Conectar("usr");
            Assert.Equal(1, cliente.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, datos);
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            cliente.ActualizarSalidas("NOMINA");
            Assert.Equal("NOMINA", KTelviRia.Salida);
            cliente.BuscarPathProgramaArreglo(new object[] { "NOMINA" }, "C:/K", "A", "usr", out datos);
            Assert.Equal(new object[] { "C:/K/NOMINA.exe" }, datos);
            Assert.Equal(2, cliente.GenerarRMT(new object[] { "RMT", "2026" }));
            cliente.AsignaEmpresa(new object[] { "01" });
            Assert.Equal("'01'", KTelviRia.Empresa);
            Assert.Equal(2, cliente.EjecutarSQL(new object[] { "SELECT", 1 }, out datos, out error));
            Assert.Equal(new object[] { "SELECT", 1 }, datos);
            // A blank first element gives 1 with the message. Note that 1 is also the length
            // result for a one-element array, as at 386.
            Assert.Equal(1, cliente.EjecutarSQL(new object[] { "" }, out datos, out error));
            Assert.Equal("La sentencia SQL está vacía", error);
            Assert.Equal(2, cliente.Localiza(new object[] { "CLIENTES", "01" }, out datos, out error));
            Assert.Equal(new object[] { "CLIENTES", "01" }, datos);
        }

        [Fact]
        public void ErrorDelServidor_LlegaComoCOMException()
        {
            Conectar("usr");
            COMException ex = Assert.Throws<COMException>(() => midas.AS_GetRecords("dspNada", -1, out n, 0, "", ref parametros, ref owner));
            Assert.Equal("No hay datos para el proveedor dspNada", ex.Message);
        }

        [Fact]
        public void SesionCaida_SeReconectaConElMismoLogin()
        {
            Conectar("usr");
            midas.AS_ApplyUpdates("dspRe", new byte[] { 7 }, 0, out n, ref owner);
            Reabrir();
            Assert.Equal(new byte[] { 7 }, midas.AS_GetRecords("dspRe", -1, out n, 0, "", ref parametros, ref owner));
            Reabrir();
            Assert.Equal(1, cliente.EjecutarSQL(new object[] { "SELECT" }, out datos, out error));
            Reabrir();
            COMException ex = Assert.Throws<COMException>(() => cliente.Generic(new object[] { "x" }, out datos));
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
        }

        [Fact]
        public void SesionCaida_LoginRechazadoLlegaComoCOMException()
        {
            Conectar("");
            Reabrir();
            COMException ex = Assert.Throws<COMException>(() => cliente.EjecutarSQL(new object[] { "SELECT" }, out datos, out error));
            // After the restart, the login error from the empty user is expected as the message of
            // the next call's COMException.
            Assert.Equal("El usuario es requerido", ex.Message);
        }

        [Fact]
        public void Dispose_CierraLaSesion()
        {
            Conectar("usr");
            // Dispose of the test class only aborts the host. Here the client itself is disposed,
            // and any later call is expected to fail.
            servidor.Dispose();
            Assert.Throws<COMException>(() => cliente.Generic(new object[] { "x" }, out datos));
        }

    }
}
