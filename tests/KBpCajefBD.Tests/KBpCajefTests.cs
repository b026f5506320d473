using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KBpCajefServer;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace KBpCajefBD.Tests
{
    // El stand-in del servidor de aplicaciones, en 127.0.0.1 y un puerto libre
    public class Servidor : IDisposable
    {
        public string Puerto;
        private ServiceHost host;

        public Servidor()
        {
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            Puerto = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
            libre.Stop();
            host = KBpCajefWCF.Abrir("127.0.0.1", Puerto);
        }

        public void Reiniciar()
        {
            // Reopens on the same port, so clients built before the restart still point at the
            // right address, while their sessions on the closed host are gone.
            host.Close();
            host = KBpCajefWCF.Abrir("127.0.0.1", Puerto);
        }

        public void Dispose()
        {
            host.Close();
        }
    }

    // El reinicio va al final: despues de el, el listener net.tcp de Mono a veces pierde una conexion nueva
    public class ReinicioAlFinal : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase
        {
            // OrderBy on a bool puts false before true and keeps the input order among equal keys,
            // so only TrasReiniciarElServidor moves, to the end.
            return testCases.OrderBy(t => t.TestMethod.Method.Name == nameof(KBpCajefTests.TrasReiniciarElServidor));
        }
    }

    /// <summary>
    /// The orderer is named by full type name and assembly name, so renaming either must be copied
    /// here.
    /// </summary>
    [TestCaseOrderer("KBpCajefBD.Tests.ReinicioAlFinal", "KBpCajefBD.Tests")]
    public class KBpCajefTests : IClassFixture<Servidor>
    {
        private Servidor servidor;
        /// <summary>
        /// xUnit builds a new KBpCajefTests for each test, so these out and ref holders start at
        /// null or 0 every time; only the fixture is shared.
        /// </summary>
        private object datos, ownerData;
        private string error;
        private int cuenta;

        public KBpCajefTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        // Como lo hace el cliente Delphi
        private KBpCajef Conectar(string usuario)
        {
            KBpCajef cajef = new KBpCajef();
            cajef.Set_Appserver("127.0.0.1", servidor.Puerto);
            // The login result is not checked, so a client refused for an empty user is still
            // returned, which TrasReiniciarElServidor relies on.
            cajef.ProgramLogin(new object[] { usuario }, out datos, out error);
            return cajef;
        }

        [Fact]
        public void ProgramLogin()
        {
            using (KBpCajef cajef = new KBpCajef())
            {
                cajef.Set_Appserver("127.0.0.1", servidor.Puerto);
                Assert.Equal(0, cajef.ProgramLogin(new object[] { "pedro", "clave" }, out datos, out error));
                Assert.Equal(new object[] { "pedro", "clave" }, datos);
                Assert.Equal("", error);
            }
        }

        [Fact]
        public void AS_GetRecords()
        {
            using (KBpCajef cajef = Conectar("pedro"))
            {
                object parametros = new object[] { "1", 2 };
                Assert.Equal("SELECT 1", cajef.AS_GetRecords("dsp", -1, out cuenta, 0, "SELECT 1", ref parametros, ref ownerData));
                Assert.Equal(2, cuenta);
                Assert.Equal("", parametros);
            }
        }

        [Fact]
        public void AS_ApplyUpdates_NullVuelveDBNull()
        {
            using (KBpCajef cajef = Conectar("pedro"))
            {
                Assert.Equal(DBNull.Value, cajef.AS_ApplyUpdates("dsp", new byte[] { 1, 2 }, 0, out cuenta, ref ownerData));
                Assert.Equal(0, cuenta);
            }
        }

        [Fact]
        public void OtrasLlamadasDelProveedor()
        {
            using (KBpCajef cajef = Conectar("pedro"))
            {
                // Each call echoes part of its input: Data[0], then OwnerData, then Row, and for
                // AS_Execute, CommandText written into Params.
                Assert.Equal("dato", cajef.AS_DataRequest("dspA", new object[] { "dato" }));
                ownerData = "propio";
                Assert.Equal("propio", cajef.AS_GetParams("dspB", ref ownerData));
                Assert.Equal(7, cajef.AS_RowRequest("dspA", 7, 1, ref ownerData));
                object parametros = null;
                cajef.AS_Execute("dspC", "DELETE", ref parametros, ref ownerData);
                Assert.Equal("DELETE", parametros);
                Assert.Equal("dspA,dspB,dspC", cajef.AS_GetProviderNames());
            }
        }

        [Fact]
        public void Generic()
        {
            using (KBpCajef cajef = Conectar("pedro"))
            {
                Assert.Equal(2, cajef.Generic(new object[] { "a", 1 }, out datos));
                Assert.Equal(new object[] { "a", 1 }, datos);
            }
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            using (KBpCajef cajef = Conectar("pedro"))
                Assert.InRange(cajef.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ProgramasYEmpresa()
        {
            using (KBpCajef cajef = Conectar("pedro"))
            {
                cajef.ActualizarSalidas("PROG1");
                cajef.BuscarPathProgramaArreglo(new object[] { "PROG1", "PROG2" }, "", "A", "pedro", out datos);
                Assert.Equal(new object[] { "PROG1", "PROG2" }, datos);
                cajef.AsignaEmpresa(new object[] { "EMP1" });
                Assert.Equal(3, cajef.GenerarRMT(new object[] { 1, 2, 3 }));
            }
        }

        [Fact]
        public void EjecutarSQL()
        {
            using (KBpCajef cajef = Conectar("pedro"))
            {
                Assert.Equal(0, cajef.EjecutarSQL(new object[] { "UPDATE T" }, out datos, out error));
                Assert.Equal(new object[] { "UPDATE T" }, datos);
            }
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            KBpCajef cajef = Conectar("pedro");
            cajef.Dispose();
            // After Dispose, the call is expected to fail as a COMException whose text names
            // ObjectDisposedException.
            COMException ex = Assert.Throws<COMException>(() => cajef.Generic(new object[] { "a" }, out datos));
            Assert.Contains("ObjectDisposedException", ex.Message);
        }

        [Fact]
        public void DBNullYNullSeVuelvenVacio()
        {
            using (KBpCajef cajef = Conectar("pedro"))
            {
                object parametros = DBNull.Value;
                Assert.Equal("", cajef.AS_GetRecords("dsp", -1, out cuenta, 0, null, ref parametros, ref ownerData));
                Assert.Equal(1, cuenta);
                Assert.Equal("", parametros);
                Assert.Equal("", cajef.AS_DataRequest("dsp", DBNull.Value));
                // The answer 1 shows Generic also got one value for DBNull, which comes back as an
                // empty string.
                Assert.Equal(1, cajef.Generic(DBNull.Value, out datos));
                Assert.Equal(new object[] { "" }, datos);
            }
        }

        [Fact]
        public void FallaDelServidorVuelveCOMException()
        {
            using (KBpCajef cajef = Conectar("pedro"))
            {
                object parametros = "";
                COMException ex = Assert.Throws<COMException>(() => cajef.AS_GetRecords("", -1, out cuenta, 0, "SELECT 1", ref parametros, ref ownerData));
                Assert.Equal("AS_GetRecords: ProviderName vacio", ex.Message);
            }
        }

        [Fact]
        public void TrasReiniciarElServidor()
        {
            KBpCajef registros = Conectar("pedro"), cambios = Conectar("pedro"), sql = Conectar("pedro");
            KBpCajef generico = Conectar("pedro"), rechazado = Conectar("");
            // From here on, the sessions of all five clients are gone, and each call below shows
            // the recovery expected for its kind.
            servidor.Reiniciar();
            // Con reintento: se conecta, ingresa de nuevo y repite la llamada
            object parametros = "";
            Assert.Equal("SELECT 1", registros.AS_GetRecords("dsp", -1, out cuenta, 0, "SELECT 1", ref parametros, ref ownerData));
            // Cambios y SQL: se conecta e ingresa de nuevo, pero no los repite (el servidor pudo haberlos aplicado)
            string inactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
            COMException ex = Assert.Throws<COMException>(() => cambios.AS_ApplyUpdates("dsp", "delta", 0, out cuenta, ref ownerData));
            Assert.Equal("System.TimeoutException" + inactividad, ex.Message);
            // The failed first call left the client reconnected and logged in, so the repeat
            // succeeds and again yields DBNull.Value.
            Assert.Equal(DBNull.Value, cambios.AS_ApplyUpdates("dsp", "delta", 0, out cuenta, ref ownerData));
            ex = Assert.Throws<COMException>(() => sql.EjecutarSQL(new object[] { "UPDATE T" }, out datos, out error));
            // Assert.Equal compares exactly: this text has two spaces after the type name, the
            // others none.
            Assert.Equal("System.TimeoutException  " + inactividad, ex.Message);
            Assert.Equal(0, sql.EjecutarSQL(new object[] { "UPDATE T" }, out datos, out error));
            // Sin reintento
            ex = Assert.Throws<COMException>(() => generico.Generic(new object[] { "a" }, out datos));
            Assert.Equal("System.TimeoutException" + inactividad, ex.Message);
            // Ingreso rechazado al reconectar
            ex = Assert.Throws<COMException>(() => rechazado.AS_GetRecords("dsp", -1, out cuenta, 0, "SELECT 1", ref parametros, ref ownerData));
            Assert.Equal("Usuario vacio: ingreso rechazado", ex.Message);
        }
    }
}
