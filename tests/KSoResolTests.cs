/*
 * xUnit tests that start the KSoResolWCF stub on a free loopback port, point a KSoResol client at
 * it and check each call against the stub's echo string. xUnit builds a new instance per test, so
 * each test gets its own server, and Dispose tears it down. The tests check how arguments arrive
 * (null and DBNull as empty strings, single values wrapped in arrays) and how results come back.
 * They also check that server faults surface as COMException, and what a client does after the
 * server restarts under it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KSoResolBD.Tests
{
    public class KSoResolTests : IDisposable
    {
        /// <summary>
        /// Kept so RestartServer can reopen the server at the same address the client was given.
        /// </summary>
        readonly int port;
        ServiceHost host;

        public KSoResolTests()
        {
            // Port 0 lets the OS pick a free port; the listener is stopped at once so the server
            // can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = KSoResolWCF.KSoResolWCF.Start(port);
        }

        public void Dispose()
        {
            // Abort ends the host at once, without waiting for open sessions to close.
            host.Abort();
        }

        /// <summary>
        /// Reopening on the same port drops every server session, so the new per-session stub
        /// instance has no user or company and the client's old channel no longer works.
        /// </summary>
        void RestartServer()
        {
            host.Abort();
            host = KSoResolWCF.KSoResolWCF.Start(port);
        }

        /// <summary>
        /// Only points the client at the stub; without ProgramLogin the stub faults every other
        /// call.
        /// </summary>
        KSoResol Connect()
        {
            KSoResol k = new KSoResol();
            k.Set_Appserver("localhost", port.ToString());
            return k;
        }

        /// <summary>
        /// Logs in as "ana", which is why later answers start with "ana".
        /// </summary>
        KSoResol Login()
        {
            KSoResol k = Connect();
            object dataOut;
            string error;
            Assert.Equal(0, k.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            return k;
        }

        [Fact]
        public void ConnectsAndLogsIn()
        {
            KSoResol k = Connect();
            object dataOut;
            string error;
            Assert.Equal(0, k.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
            // The stub echoes only pDataIN[0], so "clave" is dropped.
            Assert.Equal(new object[] { "ana" }, dataOut);
            // An empty user is refused with 1 and the stub's error text.
            Assert.Equal(1, k.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Falta el usuario", error);
        }

        [Fact]
        public void GetRecords()
        {
            KSoResol k = Login();
            object prms = DBNull.Value, owner = "o";
            int recs;
            // The stub shows strings quoted and arrays in braces, so '' and {''} mean the null
            // CommandText arrived as an empty string and the DBNull Params as an array holding
            // one.
            Assert.Equal("ana AS_GetRecords('prov', 5, 0, '', {''}, 'o')", k.AS_GetRecords("prov", 5, out recs, 0, null, ref prms, ref owner));
            Assert.Equal(5, recs);
            // Params comes back to the caller as the bare string, not the one-element array the
            // server saw.
            Assert.Equal("", prms);
            prms = 7;
            // A non-null Params, 7, arrives as {7}.
            Assert.Equal("ana AS_GetRecords('prov', 2, 1, 'select', {7}, 'o')", k.AS_GetRecords("prov", 2, out recs, 1, "select", ref prms, ref owner));
        }

        [Fact]
        public void ApplyUpdatesTurnsNullIntoDBNull()
        {
            object owner = "o";
            int errors;
            // The stub returns null here, and the client hands back DBNull.Value.
            Assert.Equal(DBNull.Value, Login().AS_ApplyUpdates("prov", new byte[] { 1, 2 }, -1, out errors, ref owner));
            Assert.Equal(0, errors);
            Assert.Equal("o", owner);
        }

        [Fact]
        public void DataRequestSendsDBNullAsEmptyString()
        {
            Assert.Equal("ana AS_DataRequest('prov', {''})", Login().AS_DataRequest("prov", DBNull.Value));
        }

        [Fact]
        public void GetProviderNames()
        {
            Assert.Equal("ana AS_GetProviderNames()", Login().AS_GetProviderNames());
        }

        [Fact]
        public void GetParamsReturnsOwnerData()
        {
            object owner = "o";
            Assert.Equal("ana AS_GetParams('prov', 'o')", Login().AS_GetParams("prov", ref owner));
            Assert.Equal("o", owner);
        }

        [Fact]
        public void RowRequest()
        {
            object owner = 3;
            // The stub shows a byte array as hex pairs, 01-FF, and an int OwnerData unquoted.
            Assert.Equal("ana AS_RowRequest('prov', 01-FF, 2, 3)", Login().AS_RowRequest("prov", new byte[] { 1, 255 }, 2, ref owner));
        }

        [Fact]
        public void Execute()
        {
            object prms = "p", owner = "o";
            Login().AS_Execute("prov", "delete", ref prms, ref owner);
            // The stub leaves both ref arguments alone, so they come back unchanged.
            Assert.Equal("p", prms);
            Assert.Equal("o", owner);
        }

        [Fact]
        public void GenericSendsDBNullAsEmptyString()
        {
            object dataOut;
            Assert.Equal(0, Login().Generic(DBNull.Value, out dataOut));
            // dataOut is an array holding the stub's answer string.
            Assert.Equal(new object[] { "ana Generic({''})" }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            // The stub answers with its own clock; the minute either way allows for slow runs.
            Assert.InRange(Login().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas()
        {
            Login().ActualizarSalidas("P01");
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            object dataOut;
            Login().BuscarPathProgramaArreglo(new object[] { "P01" }, "x", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "ana BuscarPathProgramaArreglo({'P01'}, 'x', 'A', 'ana')" }, dataOut);
        }

        [Fact]
        public void GenerarRMT()
        {
            Assert.Equal(0, Login().GenerarRMT(new object[] { "r" }));
        }

        [Fact]
        public void AsignaEmpresaNamesTheCompanyInLaterAnswers()
        {
            KSoResol k = Login();
            k.AsignaEmpresa(new object[] { "E1" });
            // The company is kept in the server session, so later answers read user@company.
            Assert.Equal("ana@E1 AS_GetProviderNames()", k.AS_GetProviderNames());
        }

        [Fact]
        public void EjecutarSQL()
        {
            object dataOut;
            string error;
            Assert.Equal(0, Login().EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana EjecutarSQL({'select 1'})" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void ServerFaultBecomesComExceptionWithItsMessage()
        {
            // The stub throws a FaultException; the client is expected to raise a COMException
            // with the same message.
            COMException e = Assert.Throws<COMException>(() => Connect().AS_GetProviderNames());
            Assert.Equal("La sesion no ha hecho ProgramLogin", e.Message);
        }

        [Fact]
        public void LostConnectionIsRebuiltAndLoggedInAgain()
        {
            KSoResol k = Login();
            RestartServer();
            object prms = "p", owner = "o", dataOut;
            int recs;
            string error;
            // After the restart the answer still names "ana", so the client must have logged in
            // again with the earlier data before retrying.
            Assert.Equal("ana AS_GetRecords('prov', 1, 0, '', {'p'}, 'o')", k.AS_GetRecords("prov", 1, out recs, 0, "", ref prms, ref owner));
            // A second restart checks that EjecutarSQL recovers the same way.
            RestartServer();
            Assert.Equal(0, k.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana EjecutarSQL({'select 1'})" }, dataOut);
        }

        [Fact]
        public void CallsThatDoNotReconnectAskToLogInAgain()
        {
            KSoResol k = Login();
            RestartServer();
            object dataOut;
            // Generic does not recover; its message ends with the prompt to log in again.
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", Assert.Throws<COMException>(() => k.Generic(new object[] { "g" }, out dataOut)).Message);
        }

        [Fact]
        public void ReconnectWhoseLoginIsRefusedRaisesTheServerError()
        {
            KSoResol k = Connect();
            object dataOut, prms = "p", owner = "o";
            string error;
            // The refused login data is what a reconnect replays.
            Assert.Equal(1, k.ProgramLogin(new object[] { "" }, out dataOut, out error));
            RestartServer();
            int recs;
            // The reconnect's login is refused again, and its error text becomes the exception
            // message.
            Assert.Equal("Falta el usuario", Assert.Throws<COMException>(() => k.AS_GetRecords("prov", 1, out recs, 0, "", ref prms, ref owner)).Message);
        }

        [Fact]
        public void CallAfterDisposeRaisesComException()
        {
            KSoResol k = Login();
            k.Dispose();
            // Once the client is disposed, any call fails with COMException.
            Assert.Throws<COMException>(() => k.AS_GetProviderNames());
        }
    }
}
