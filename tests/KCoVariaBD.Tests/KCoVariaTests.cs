using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KCoVariaBD.Tests
{
    // Each test is a COM client: new KCoVaria(), Set_Appserver, then calls through IKCoVaria and Midas.IAppServer.
    [Collection("KCoVariaWCF")]
    public class KCoVariaTests : IDisposable
    {
        /// <summary>
        /// The shared fixture: tests use its Port to connect, Printed to read its log, and Restart
        /// to drop every session.
        /// </summary>
        readonly StandIn server;
        readonly KCoVaria kcovaria = new KCoVaria();
        IKCoVaria App => kcovaria;
        Midas.IAppServer Provider => kcovaria;

        public KCoVariaTests(StandIn server)
        {
            this.server = server;
            App.Set_Appserver("localhost", server.Port);
        }

        public void Dispose() => kcovaria.Dispose();

        int Login(IKCoVaria app) => app.ProgramLogin(new object[] { "kactus" }, out _, out _);

        [Fact]
        public void ProgramLogin_AcceptsAUser_AndRefusesAnEmptyOne()
        {
            Assert.Equal(0, App.ProgramLogin(new object[] { "kactus", "clave" }, out object data, out _));
            Assert.Equal(new object[] { "kactus", "clave" }, data);
            Assert.Equal(1, App.ProgramLogin(new object[] { "" }, out _, out string error));
            Assert.Equal("Usuario no informado", error);
            // A port just found free has nothing listening, so the connection fails and
            // ProgramLogin still returns 1, with the exception text in error instead of throwing.
            var unreachable = new KCoVaria();
            unreachable.Set_Appserver("localhost", StandIn.FreePort());
            Assert.Equal(1, unreachable.ProgramLogin(new object[] { "kactus" }, out _, out error));
            Assert.Contains("Could not connect", error);
        }

        [Fact]
        public void Generic_ForwardsAnArray_AndDBNullAsAnEmptyString()
        {
            Assert.Equal(2, App.Generic(new object[] { "EMPLEADOS", 7 }, out object data));
            Assert.Equal(new object[] { "EMPLEADOS", 7 }, data);
            Assert.Equal(1, App.Generic(DBNull.Value, out data));
            Assert.Equal(new object[] { "" }, data);
        }

        [Fact]
        public void BuscarFechaServidor_GivesTheServersClock()
        {
            Assert.InRange(App.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_AndAsignaEmpresa_ReachTheServer()
        {
            App.ActualizarSalidas("NOM001");
            App.AsignaEmpresa(new object[] { "420" });
            Assert.True(server.Printed("ActualizarSalidas(NOM001)"));
            Assert.True(server.Printed("AsignaEmpresa([420])"));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_GivesAPathPerProgram()
        {
            App.BuscarPathProgramaArreglo(new object[] { "NOM001", "CON002" }, "", "A", "kactus", out object paths);
            Assert.Equal(new object[] { "/kactus/programas/NOM001.exe", "/kactus/programas/CON002.exe" }, paths);
        }

        [Fact]
        public void GenerarRMT_ReturnsTheServersCount()
        {
            Assert.Equal(3, App.GenerarRMT(new object[] { "2026", "12", "NOM" }));
        }

        [Fact]
        public void EjecutarSQL_RunsAStatement_AndRefusesAnEmptyOne()
        {
            Assert.Equal(0, App.EjecutarSQL(new object[] { "SELECT 1" }, out object data, out string error));
            Assert.Equal(new object[] { "SELECT 1" }, data);
            Assert.Equal(1, App.EjecutarSQL(new object[] { "" }, out _, out error));
            Assert.Equal("Sentencia SQL vacia", error);
        }

        [Fact]
        public void ApplyUpdates_ThenGetRecords_GivesThePacketBack()
        {
            object ownerData = null, parameters = DBNull.Value;
            Assert.Same(DBNull.Value, Provider.AS_ApplyUpdates("dspNomina", new byte[] { 1, 2, 3 }, -1, out int errors, ref ownerData));
            Assert.Equal(0, errors);
            Assert.Equal(new byte[] { 1, 2, 3 }, Provider.AS_GetRecords("dspNomina", -1, out int records, 0, null, ref parameters, ref ownerData));
            Assert.Equal(1, records);
            // Contains, not Equal, because the names are a sorted comma-joined list that earlier
            // tests may have extended.
            Assert.Contains("dspNomina", (string)Provider.AS_GetProviderNames());
        }

        [Fact]
        public void Execute_ThenGetParams_GivesTheParamsBack()
        {
            object ownerData = null, parameters = new object[] { "COD_EMPR", 420 };
            Provider.AS_Execute("dspEmpresa", "UPDATE GN_EMPRE", ref parameters, ref ownerData);
            // AS_Execute stores the parameters under the provider name and AS_GetParams reads them
            // back from that store.
            Assert.Equal(new object[] { "COD_EMPR", 420 }, Provider.AS_GetParams("dspEmpresa", ref ownerData));
        }

        [Fact]
        public void DataRequest_AndRowRequest_AreAnswered()
        {
            object ownerData = null;
            Assert.Equal(new object[] { "fila" }, Provider.AS_DataRequest("dspNomina", new object[] { "fila" }));
            Assert.Equal("fila", Provider.AS_RowRequest("dspNomina", "fila", 1, ref ownerData));
        }

        [Fact]
        public void AServerFault_ReachesTheClientAsCOMException()
        {
            object ownerData = null, parameters = DBNull.Value;
            var error = Assert.Throws<COMException>(() => Provider.AS_GetRecords("dspNinguno", -1, out _, 0, "", ref parameters, ref ownerData));
            Assert.Equal("Proveedor desconocido: dspNinguno", error.Message);
        }

        [Fact]
        public void ALostSession_IsOpenedAgain_AndTheCallRetried()
        {
            // other logs in before the restart so that, like App, it holds a session the restart
            // will kill.
            var other = new KCoVaria();
            other.Set_Appserver("localhost", server.Port);
            Assert.Equal(0, Login(App));
            Assert.Equal(0, Login(other));
            // The restart clears the log, so every ProgramLogin line counted below was printed
            // after it.
            server.Restart();
            var writer = new KCoVaria();
            writer.Set_Appserver("localhost", server.Port);
            object ownerData = null, parameters = DBNull.Value;
            // writer is created after the restart and stores the packet that App then reads, so
            // App's call must go through a reopened session.
            writer.AS_ApplyUpdates("dspNomina", new byte[] { 9 }, -1, out _, ref ownerData);

            Assert.Equal(new byte[] { 9 }, Provider.AS_GetRecords("dspNomina", -1, out _, 0, null, ref parameters, ref ownerData));
            Assert.Equal(0, other.EjecutarSQL(new object[] { "SELECT 1" }, out _, out _));
            // Two login lines after the restart match the reopened sessions of App and other.
            Assert.True(server.Printed("ProgramLogin([kactus])", 2));
            // With nothing listening on the new port, reopening the session fails as well and the
            // error reaches the caller.
            other.Set_Appserver("localhost", StandIn.FreePort());
            Assert.Throws<COMException>(() => other.AS_GetRecords("dspNomina", -1, out _, 0, null, ref parameters, ref ownerData));
            other.Dispose();
            writer.Dispose();
        }

        [Fact]
        public void ALostServer_OnACallWithoutRetry_GivesTheInactivityMessage()
        {
            Assert.Equal(0, Login(App));
            server.Restart();
            // Unlike AS_GetRecords and EjecutarSQL in the test above, Generic does not reopen the
            // session here and fails with the inactivity message.
            var error = Assert.Throws<COMException>(() => App.Generic(new object[] { "x" }, out _));
            Assert.Contains("El tiempo de inactividad ha sido superado", error.Message);
            // Calling Set_Appserver again is enough to log in once more on the restarted server.
            App.Set_Appserver("localhost", server.Port);
            Assert.Equal(0, Login(App));
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            Assert.Equal(0, Login(App));
            // The class's own Dispose runs again after this test on the same object.
            kcovaria.Dispose();
            var error = Assert.Throws<COMException>(() => App.Generic(new object[] { "x" }, out _));
            // The disposed channel's ObjectDisposedException reaches the caller inside the
            // COMException message.
            Assert.Contains("ObjectDisposedException", error.Message);
        }
    }
}
