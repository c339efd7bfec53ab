// Stand-in for the application server: one instance per client session. Each answer is computed
// from what the call sent, the session and the server's SQLite database. Rows and lists travel
// as strings: a row's values joined by '|', rows or names joined by '\n'.
namespace AppServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.ServiceModel;
    using KGnHabdaBD.ServiceReference;
    using Microsoft.Data.Sqlite;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServicioAplicacion : IAppServerService
    {
        private string usuario;
        private object empresa = "";
        private DateTime ultimaLlamada = DateTime.Now;

        private ServidorAplicacion Servidor
        {
            get { return (ServidorAplicacion)OperationContext.Current.Host; }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            this.ultimaLlamada = DateTime.Now;
            string clave;
            string usuario = Convert.ToString(pDataIN[0], CultureInfo.InvariantCulture);
            if (this.Servidor.Cuentas.TryGetValue(usuario, out clave) && clave == Convert.ToString(pDataIN[1], CultureInfo.InvariantCulture))
            {
                this.usuario = usuario;
                pDataOUT = new object[] { usuario };
                pStError = "";
                return 0;
            }
            pDataOUT = new object[0];
            pStError = "Usuario o clave incorrectos";
            return 1;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            this.VerificarSesion();
            this.empresa = pDataIN[0];
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            this.VerificarSesion();
            pDataOUT = new object[] { this.usuario, this.empresa }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            this.VerificarSesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            this.VerificarSesion();
            this.Ejecutar("INSERT INTO SALIDAS (USUARIO, PROGRAMA, FECHA) VALUES (@p1, @p2, @p3)", new object[] { this.usuario, pStCodProg, DateTime.Now }, comando => comando.ExecuteNonQuery());
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            this.VerificarSesion();
            pDataOUT = pArrPrograma.Select(codigo => (object)Convert.ToString(this.Ejecutar("SELECT RUTA FROM PROGRAMAS WHERE CODIGO = @p1", new[] { codigo }, comando => comando.ExecuteScalar()), CultureInfo.InvariantCulture)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            this.VerificarSesion();
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            this.VerificarSesion();
            try
            {
                pDataOUT = this.Ejecutar((string)pDataIN[0], pDataIN.Skip(1), comando =>
                {
                    using (var lector = comando.ExecuteReader())
                    {
                        return lector.FieldCount == 0 ? new object[] { lector.RecordsAffected } : Filas(lector, -1).ToArray<object>();
                    }
                });
                pStError = "";
                return 0;
            }
            catch (SqliteException exception)
            {
                pDataOUT = new object[0];
                pStError = exception.Message;
                return 1;
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            this.VerificarSesion();
            var errores = new List<string>();
            foreach (var sentencia in Convert.ToString(Delta, CultureInfo.InvariantCulture).Split(';').Where(s => s.Trim().Length > 0))
            {
                try
                {
                    this.Ejecutar(sentencia, null, comando => comando.ExecuteNonQuery());
                }
                catch (SqliteException exception)
                {
                    errores.Add(exception.Message);
                    if (MaxErrors >= 0 && errores.Count > MaxErrors)
                    {
                        break;
                    }
                }
            }
            ErrorCount = errores.Count;
            return errores.Count == 0 ? null : string.Join("\n", errores);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            this.VerificarSesion();
            var sql = string.IsNullOrEmpty(CommandText) ? "SELECT * FROM " + Citar(ProviderName) : CommandText;
            var filas = this.Consultar(sql, Params, Count);
            RecsOut = filas.Count;
            return string.Join("\n", filas);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            this.VerificarSesion();
            var valor = this.Ejecutar((string)Data[0], Data.Skip(1), comando => comando.ExecuteScalar());
            return valor is DBNull ? null : valor;
        }

        public object AS_GetProviderNames()
        {
            this.VerificarSesion();
            return string.Join("\n", this.Consultar("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name", null, -1));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            this.VerificarSesion();
            return string.Join("|", this.Columnas(ProviderName));
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            this.VerificarSesion();
            var sql = "SELECT * FROM " + Citar(ProviderName) + " WHERE " + Citar(this.Columnas(ProviderName)[0]) + " = @p1";
            return this.Consultar(sql, new[] { Row }, 1).FirstOrDefault();
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            this.VerificarSesion();
            var valores = Params == null || Params is DBNull ? null : new[] { Params };
            Params = this.Ejecutar(CommandText, valores, comando => comando.ExecuteNonQuery());
        }

        /// <summary>
        /// Past the inactivity limit the session's channel is aborted with no answer, so the
        /// client sees a lost connection; a session that has not logged in gets a fault.
        /// </summary>
        private void VerificarSesion()
        {
            var ahora = DateTime.Now;
            if (this.Servidor.Inactividad > TimeSpan.Zero && ahora - this.ultimaLlamada > this.Servidor.Inactividad)
            {
                OperationContext.Current.Channel.Abort();
                throw new CommunicationObjectAbortedException("Sesion vencida");
            }
            this.ultimaLlamada = ahora;
            if (this.usuario == null)
            {
                throw new FaultException("Sesion no iniciada");
            }
        }

        /// <summary>Runs sql with its values bound in order as @p1, @p2, ... under the database's lock.</summary>
        private T Ejecutar<T>(string sql, IEnumerable<object> valores, Func<SqliteCommand, T> accion)
        {
            var conexion = this.Servidor.Conexion;
            lock (conexion)
            {
                using (var comando = conexion.CreateCommand())
                {
                    comando.CommandText = sql;
                    int i = 0;
                    foreach (var valor in valores ?? Enumerable.Empty<object>())
                    {
                        comando.Parameters.AddWithValue("@p" + ++i, valor ?? DBNull.Value);
                    }
                    return accion(comando);
                }
            }
        }

        /// <summary>Runs a query and reads at most maximo of its rows (all when it is negative).</summary>
        private List<string> Consultar(string sql, IEnumerable<object> valores, int maximo)
        {
            return this.Ejecutar(sql, valores, comando =>
            {
                using (var lector = comando.ExecuteReader())
                {
                    return Filas(lector, maximo);
                }
            });
        }

        private List<string> Columnas(string tabla)
        {
            return this.Ejecutar("SELECT * FROM " + Citar(tabla) + " LIMIT 0", null, comando =>
            {
                using (var lector = comando.ExecuteReader())
                {
                    return Enumerable.Range(0, lector.FieldCount).Select(lector.GetName).ToList();
                }
            });
        }

        /// <summary>Reads at most maximo rows (all when it is negative), each as its values joined by '|'.</summary>
        private static List<string> Filas(SqliteDataReader lector, int maximo)
        {
            var filas = new List<string>();
            while ((maximo < 0 || filas.Count < maximo) && lector.Read())
            {
                filas.Add(string.Join("|", Enumerable.Range(0, lector.FieldCount).Select(i => Convert.ToString(lector.GetValue(i), CultureInfo.InvariantCulture))));
            }
            return filas;
        }

        /// <summary>Quotes a table or column name, which can't be a parameter.</summary>
        private static string Citar(string nombre)
        {
            return "\"" + nombre.Replace("\"", "\"\"") + "\"";
        }
    }
}
