namespace KGnHabdaBD.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using System.Threading;
    using AppServer;
    using Midas;
    using Xunit;

    /// <summary>Starts the stand-in application server on a free loopback port.</summary>
    public sealed class Servidor : IDisposable
    {
        /// <summary>
        /// Dispose uses Abort rather than Close, so the host is torn down at once without waiting
        /// on sessions that are still open.
        /// </summary>
        private readonly ServiceHost host;

        /// <summary>
        /// TimeSpan.Zero means the server sets no inactivity limit.
        /// </summary>
        public Servidor()
            : this(TimeSpan.Zero)
        {
        }

        /// <summary>
        /// Only the session-expiry test passes a nonzero limit, and it uses its own server for
        /// that.
        /// </summary>
        internal Servidor(TimeSpan inactividad)
        {
            // Port 0 lets the operating system pick a free port; the listener is stopped right
            // away so the ServiceHost can bind that port.
            var escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            this.Direccion = "localhost:" + ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            var cuentas = new Dictionary<string, string> { { "ADMIN", "clave" } };
            // The path KGnHabdaWCF must match the service name that Abrir passes to Set_Appserver.
            this.host = ServidorAplicacion.Iniciar("net.tcp://" + this.Direccion + "/KGnHabdaWCF", cuentas, inactividad);
        }

        public string Direccion { get; private set; }

        public void Dispose()
        {
            this.host.Abort();
        }
    }

    /// <summary>
    /// xUnit builds a new instance for each test but shares one Servidor, so its database outlives
    /// every single test.
    /// </summary>
    public class KGnHabdaTests : IClassFixture<Servidor>, IDisposable
    {
        private readonly Servidor servidor;

        // The stand-in serves a limited number of sessions at a time: each test closes its own.
        private readonly List<KGnHabda> abiertos = new List<KGnHabda>();

        public KGnHabdaTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        public void Dispose()
        {
            this.abiertos.ForEach(kgn => kgn.Dispose());
        }

        private KGnHabda Abrir(Servidor servidor)
        {
            var kgn = new KGnHabda();
            // The client is recorded before Set_Appserver, so it is still disposed if that call
            // throws.
            this.abiertos.Add(kgn);
            kgn.Set_Appserver(servidor.Direccion, "KGnHabdaWCF");
            return kgn;
        }

        /// <summary>
        /// The login result is ignored; with a wrong password the client stays connected but not
        /// logged in, which the fault test relies on.
        /// </summary>
        private KGnHabda Conectar(Servidor servidor, string clave = "clave")
        {
            var kgn = this.Abrir(servidor);
            object datos;
            string error;
            kgn.ProgramLogin(new object[] { "ADMIN", clave }, out datos, out error);
            return kgn;
        }

        /// <summary>
        /// Asserts result code 0 and returns the rows, each row being its values joined by '|'.
        /// </summary>
        private static object[] Sql(KGnHabda kgn, params object[] datosEntrada)
        {
            object datos;
            string error;
            Assert.Equal(0, kgn.EjecutarSQL(datosEntrada, out datos, out error));
            return (object[])datos;
        }

        /// <summary>
        /// CREATE TABLE has no IF NOT EXISTS, so reusing a name within the class makes the helper
        /// fail; every table starts with rows 1|Ana and 2|Luis.
        /// </summary>
        private KGnHabda ConTabla(Servidor servidor, string tabla)
        {
            var kgn = this.Conectar(servidor);
            Sql(kgn, "CREATE TABLE " + tabla + " (CODIGO INTEGER PRIMARY KEY, NOMBRE TEXT)");
            Sql(kgn, "INSERT INTO " + tabla + " VALUES (@p1, @p2), (@p3, @p4)", 1, "Ana", 2, "Luis");
            return kgn;
        }

        [Fact]
        public void ProgramLoginDevuelveElUsuarioOElErrorDelServidor()
        {
            var kgn = this.Abrir(this.servidor);
            object datos;
            string error;
            Assert.Equal(1, kgn.ProgramLogin(new object[] { "ADMIN", "mala" }, out datos, out error));
            Assert.Equal("Usuario o clave incorrectos", error);
            Assert.Equal(0, kgn.ProgramLogin(new object[] { "ADMIN", "clave" }, out datos, out error));
            Assert.Equal(new object[] { "ADMIN" }, datos);
            // A plain string where the array is expected surfaces as a COMException.
            Assert.Throws<COMException>(() => kgn.ProgramLogin("ADMIN", out datos, out error));
        }

        [Fact]
        public void GenericEnviaDBNullComoCadenaVaciaYLosArreglosTalCual()
        {
            var kgn = this.Conectar(this.servidor);
            object datos;
            // DBNull.Value arrives as one empty string: the count is 1, and datos holds the user,
            // the still-empty company and that "".
            Assert.Equal(1, kgn.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "ADMIN", "", "" }, datos);
            // An array is passed element by element, giving a count of 2 and datos of ADMIN, "",
            // 7, "a".
            Assert.Equal(2, kgn.Generic(new object[] { 7, "a" }, out datos));
            Assert.Equal(new object[] { "ADMIN", "", 7, "a" }, datos);
        }

        [Fact]
        public void AsignaEmpresaLlegaALaSesion()
        {
            var kgn = this.Conectar(this.servidor);
            kgn.AsignaEmpresa(new object[] { "05" });
            object datos;
            kgn.Generic(new object[0], out datos);
            Assert.Equal(new object[] { "ADMIN", "05" }, datos);
        }

        [Fact]
        public void BuscarFechaServidorDevuelveLaFechaDelServidor()
        {
            var fecha = this.Conectar(this.servidor).BuscarFechaServidor();
            // Server and test share one machine, so the server's time falls within the last
            // minute.
            Assert.InRange(fecha, DateTime.Now.AddMinutes(-1), DateTime.Now);
        }

        [Fact]
        public void ActualizarSalidasRegistraLaSalida()
        {
            var kgn = this.Conectar(this.servidor);
            kgn.ActualizarSalidas("NOM001");
            // SALIDAS is shared by every test, so the query filters by program code.
            Assert.Equal(new object[] { "ADMIN|NOM001" }, Sql(kgn, "SELECT USUARIO, PROGRAMA FROM SALIDAS WHERE PROGRAMA = @p1", "NOM001"));
        }

        [Fact]
        public void BuscarPathProgramaArregloDevuelveLasRutas()
        {
            var kgn = this.Conectar(this.servidor);
            Sql(kgn, "INSERT INTO PROGRAMAS VALUES (@p1, @p2), (@p3, @p4)", "P1", "/kactus/p1", "P2", "/kactus/p2");
            object datos;
            // P9 has no row, so its path is "" while the other paths keep their input order.
            kgn.BuscarPathProgramaArreglo(new object[] { "P2", "P9", "P1" }, "", "", "", out datos);
            Assert.Equal(new object[] { "/kactus/p2", "", "/kactus/p1" }, datos);
            var exception = Assert.Throws<COMException>(() => kgn.BuscarPathProgramaArreglo("P1", "", "", "", out datos));
            // The server's exception detail reaches the client inside the COMException message,
            // starting with the exception's type name.
            Assert.StartsWith("System.InvalidCastException", exception.Message);
        }

        [Fact]
        public void GenerarRMTCuentaLosValores()
        {
            Assert.Equal(3, this.Conectar(this.servidor).GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void EjecutarSQLDevuelveFilasOElErrorDeSQLite()
        {
            var kgn = this.ConTabla(this.servidor, "SQL1");
            Assert.Equal(new object[] { "2|Luis" }, Sql(kgn, "SELECT * FROM SQL1 WHERE NOMBRE = @p1", "Luis"));
            object datos;
            string error;
            // A misspelled keyword yields code 1 and SQLite's own error text rather than an
            // exception.
            Assert.Equal(1, kgn.EjecutarSQL(new object[] { "SELEC 1" }, out datos, out error));
            Assert.Contains("syntax error", error);
        }

        [Fact]
        public void TrasPerderLaSesionIngresaDeNuevoYNoRepiteLosCambios()
        {
            // Under Mono a session dropped during a call shows on the client as a timeout, after
            // which a change may have been made: it is reported, not sent again.
            using (var conInactividad = new Servidor(TimeSpan.FromSeconds(1)))
            {
                IAppServer kgn = this.ConTabla(conInactividad, "PS");
                // Each 1.5-second pause exceeds the 1-second limit, so every following call starts
                // on an expired session.
                Thread.Sleep(1500);
                var exception = Assert.Throws<COMException>(() => Sql((KGnHabda)kgn, "DELETE FROM PS"));
                // The message ends by asking the user to log in again.
                Assert.EndsWith("por favor ingrese nuevamente", exception.Message);
                Thread.Sleep(1500);
                int errores;
                object propietario = null;
                // The change also fails on an expired session and is reported, not resent.
                Assert.Throws<COMException>(() => kgn.AS_ApplyUpdates("PS", "DELETE FROM PS", -1, out errores, ref propietario));
                Thread.Sleep(1500);
                int registros;
                object parametros = DBNull.Value;
                // This read succeeds even after another expiry, and both rows remain, so neither
                // DELETE was applied.
                Assert.Equal("1|Ana\n2|Luis", kgn.AS_GetRecords("PS", -1, out registros, 0, null, ref parametros, ref propietario));
            }
        }

        [Fact]
        public void AS_GetRecordsLeeLaTablaCompleta()
        {
            IAppServer kgn = this.ConTabla(this.servidor, "GR");
            int registros;
            object parametros = DBNull.Value;
            object propietario = null;
            Assert.Equal("1|Ana\n2|Luis", kgn.AS_GetRecords("GR", -1, out registros, 0, null, ref parametros, ref propietario));
            Assert.Equal(2, registros);
            // The DBNull passed in for parametros comes back as an empty string.
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AS_ApplyUpdatesCuentaLosErrores()
        {
            IAppServer kgn = this.ConTabla(this.servidor, "AU");
            int errores;
            object propietario = null;
            // With no failed statement the call returns DBNull.Value; the two statements are split
            // on ';'.
            Assert.Equal(DBNull.Value, kgn.AS_ApplyUpdates("AU", "UPDATE AU SET NOMBRE = 'x'; DELETE FROM AU WHERE CODIGO = 1", -1, out errores, ref propietario));
            Assert.Equal(0, errores);
            // The first statement fails with no such table while the second still runs; MaxErrors
            // -1 sets no limit, so ErrorCount is 1.
            Assert.Contains("no such table", (string)kgn.AS_ApplyUpdates("AU", "DELETE FROM NINGUNA; DELETE FROM AU", -1, out errores, ref propietario));
            Assert.Equal(1, errores);
        }

        [Fact]
        public void AS_DataRequestDevuelveElPrimerValor()
        {
            IAppServer kgn = this.ConTabla(this.servidor, "DR");
            // Data holds the SQL first and then its values; the result is the first column of the
            // first row.
            Assert.Equal("Luis", kgn.AS_DataRequest("DR", new object[] { "SELECT NOMBRE FROM DR WHERE CODIGO = @p1", 2 }));
            // A string instead of an array gives InvalidCastException itself, not a COMException.
            Assert.Throws<InvalidCastException>(() => kgn.AS_DataRequest("DR", "SELECT 1"));
        }

        [Fact]
        public void AS_GetProviderNamesListaLasTablas()
        {
            IAppServer kgn = this.ConTabla(this.servidor, "PN");
            // Contains is needed because the other tests' tables are listed too.
            Assert.Contains("PN", ((string)kgn.AS_GetProviderNames()).Split('\n'));
        }

        [Fact]
        public void AS_GetParamsDevuelveLasColumnas()
        {
            IAppServer kgn = this.ConTabla(this.servidor, "GP");
            object propietario = null;
            Assert.Equal("CODIGO|NOMBRE", kgn.AS_GetParams("GP", ref propietario));
        }

        [Fact]
        public void AS_RowRequestDevuelveLaFila()
        {
            IAppServer kgn = this.ConTabla(this.servidor, "RR");
            object propietario = null;
            // The value 2 is matched against the table's first column, CODIGO.
            Assert.Equal("2|Luis", kgn.AS_RowRequest("RR", 2, 0, ref propietario));
        }

        [Fact]
        public void AS_ExecuteDevuelveLasFilasAfectadas()
        {
            IAppServer kgn = this.ConTabla(this.servidor, "EX");
            // The value binds @p1, and after the call parametros holds the number of rows
            // affected, 1.
            object parametros = 1;
            object propietario = null;
            kgn.AS_Execute("EX", "DELETE FROM EX WHERE CODIGO = @p1", ref parametros, ref propietario);
            Assert.Equal(1, parametros);
            Assert.Equal(new object[] { "2|Luis" }, Sql((KGnHabda)kgn, "SELECT * FROM EX"));
        }

        [Fact]
        public void UnFaultLlegaComoCOMExceptionSinReintento()
        {
            // After a failed login, a retry would log in again and fail with the login's text.
            IAppServer kgn = this.Conectar(this.servidor, "mala");
            var exception = Assert.Throws<COMException>(() => kgn.AS_GetProviderNames());
            // The fault's text reaches the caller unchanged as the COMException message.
            Assert.Equal("Sesion no iniciada", exception.Message);
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            var kgn = this.Conectar(this.servidor);
            kgn.Dispose();
            object datos;
            // Once disposed, the client's channel is closed, so any further call throws
            // COMException.
            Assert.Throws<COMException>(() => kgn.Generic(DBNull.Value, out datos));
        }
    }
}
