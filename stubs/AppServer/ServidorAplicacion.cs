// Stand-in for the application server: hosts the contract of src/ServiceReference on net.tcp,
// with its accounts, its inactivity limit and one in-memory SQLite database for its life.
namespace AppServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.ServiceModel;
    using KGnHabdaBD.ServiceReference;
    using Microsoft.Data.Sqlite;

    public class ServidorAplicacion : ServiceHost
    {
        private ServidorAplicacion(IDictionary<string, string> cuentas, TimeSpan inactividad)
            : base(typeof(ServicioAplicacion))
        {
            this.Cuentas = cuentas;
            this.Inactividad = inactividad;
            this.Conexion = new SqliteConnection("Data Source=:memory:");
            this.Conexion.Open();
            using (var comando = this.Conexion.CreateCommand())
            {
                comando.CommandText = "CREATE TABLE SALIDAS (USUARIO TEXT, PROGRAMA TEXT, FECHA TEXT); CREATE TABLE PROGRAMAS (CODIGO TEXT PRIMARY KEY, RUTA TEXT)";
                comando.ExecuteNonQuery();
            }
        }

        /// <summary>User and password of each account that may log in.</summary>
        public IDictionary<string, string> Cuentas { get; private set; }

        /// <summary>Longest pause between two calls of a session; TimeSpan.Zero for no limit.</summary>
        public TimeSpan Inactividad { get; private set; }

        /// <summary>The database that every session shares; used under a lock on it.</summary>
        public SqliteConnection Conexion { get; private set; }

        /// <summary>
        /// Opens the server at an address such as net.tcp://localhost:8090/KGnHabdaWCF, on the
        /// binding that ServiceWrapper builds.
        /// </summary>
        public static ServidorAplicacion Iniciar(string direccion, IDictionary<string, string> cuentas, TimeSpan inactividad)
        {
            var servidor = new ServidorAplicacion(cuentas, inactividad);
            servidor.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None), direccion);
            servidor.Open();
            return servidor;
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            this.Conexion.Dispose();
        }

        /// <summary>AppServer.exe ADDRESS USER=PASSWORD [USER=PASSWORD ...] [--inactividad=SECONDS]</summary>
        public static void Main(string[] args)
        {
            var cuentas = new Dictionary<string, string>();
            var inactividad = TimeSpan.Zero;
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i].StartsWith("--inactividad="))
                {
                    inactividad = TimeSpan.FromSeconds(double.Parse(args[i].Substring("--inactividad=".Length), CultureInfo.InvariantCulture));
                }
                else
                {
                    var cuenta = args[i].Split(new[] { '=' }, 2);
                    cuentas[cuenta[0]] = cuenta[1];
                }
            }
            var servidor = Iniciar(args[0], cuentas, inactividad);
            Console.WriteLine("Servidor de aplicaciones escuchando en " + args[0] + " (Enter para terminar)");
            Console.ReadLine();
            servidor.Close();
        }
    }
}
