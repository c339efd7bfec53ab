// Does a COM client's part: Example.exe HOST:PORT SERVICE USER PASSWORD
namespace Example
{
    using System;
    using KGnHabdaBD;
    using Midas;

    /// <summary>
    /// Runs one client session from start to end: log in, choose a company, use plain SQL, then
    /// read a table through the provider interface, and finally release the connection.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var kgn = new KGnHabda();
            // The first two arguments are the server's HOST:PORT and the service's path on it, in
            // the order the usage line gives.
            kgn.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            // User and password travel as a two-element object array; a result of 0 means the
            // login worked.
            int resultado = kgn.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
            Console.WriteLine("ProgramLogin: " + resultado + " " + error);
            if (resultado != 0)
            {
                // Any other result ends the program here, and Dispose is still called so the
                // channel is closed.
                kgn.Dispose();
                return;
            }

            IKGnHabda habda = kgn;
            habda.AsignaEmpresa(new object[] { "01" });
            habda.EjecutarSQL(new object[] { "CREATE TABLE IF NOT EXISTS EMPLEADOS (CODIGO INTEGER PRIMARY KEY, NOMBRE TEXT)" }, out datos, out error);
            // The values after the SQL text go with @p1 to @p4 in the order given, which here
            // makes two rows.
            resultado = habda.EjecutarSQL(new object[] { "INSERT INTO EMPLEADOS (CODIGO, NOMBRE) VALUES (@p1, @p2), (@p3, @p4)", 1, "Ana", 2, "Luis" }, out datos, out error);
            Console.WriteLine("EjecutarSQL INSERT: " + resultado + " " + error);
            habda.EjecutarSQL(new object[] { "SELECT CODIGO, NOMBRE FROM EMPLEADOS" }, out datos, out error);
            foreach (var fila in (object[])datos)
            {
                Console.WriteLine("EjecutarSQL: " + fila);
            }

            IAppServer appServer = kgn;
            int registros;
            object parametros = DBNull.Value;
            object propietario = null;
            // A Count of -1 with a null CommandText asks for every row of EMPLEADOS; registros
            // receives how many came back.
            object datosRegistros = appServer.AS_GetRecords("EMPLEADOS", -1, out registros, 0, null, ref parametros, ref propietario);
            Console.WriteLine("AS_GetRecords: " + registros);
            Console.WriteLine(datosRegistros);
            kgn.Dispose();
        }
    }
}
