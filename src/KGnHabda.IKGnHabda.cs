/*
 * Implements the IKGnHabda calls by turning the COM object arguments into the object[] shapes the
 * service contract expects, calling the shared channel com, and copying out parameters back.
 * ProgramLogin records its input in g_data_in, which InicializaServer replays after a reconnect,
 * so the most recent login input is what every later reconnection uses. Only EjecutarSQL
 * reconnects and retries. The other methods report a lost connection or timeout as a COMException
 * carrying the inactivity text, except ProgramLogin, which returns 0 with the error text instead
 * of throwing.
 */
namespace KGnHabdaBD
{
    using System;
    using System.Runtime.InteropServices;
    using KGnHabdaBD.ServiceReference;
    using System.ServiceModel;

    public partial class KGnHabda : IKGnHabda
    {
        #region Variables Locales
        /// <summary>
        /// Input of the most recent ProgramLogin call, stored before the service is reached, so
        /// even a failed attempt's data is what InicializaServer replays.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Targets for InicializaServer's out arguments; only g_Txterror is read, as the message of
        /// the COMException raised when the replayed login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Connection settings saved by Set_Appserver and reused by InicializaServer to build a new
        /// channel.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        

        #endregion


        #region Metodos


        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // Anything but an object[] or null, including DBNull, throws InvalidCastException
                // here, which the last catch wraps with its message only, without the type name
                // the other methods add.
                object[] vObj = (object[])p_data_in;

                object[] pObj;
                // A lost connection or timeout does not throw: the method returns 0, with
                // p_data_out set to the integer 0 and p_txtError to the exception message.
                // InicializaServer treats only 1 as failure, so a connection lost during its
                // replayed login lets the caller's retry go ahead.
                int res = com.ProgramLogin(vObj, out pObj, out p_txtError);
                p_data_out = pObj;
                return res;
            }
            catch (FaultException exception) { throw new COMException(exception.Message); }
            catch (CommunicationException exception2) { p_data_out = 0; p_txtError = exception2.Message; return 0; }
            catch (TimeoutException exception4) { p_data_out = 0; p_txtError = exception4.Message ; return 0; }
            catch (Exception exception3) { throw new COMException(exception3.Message); }
        }
        
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] vObj= null;
            // DBNull input is sent as { "" }; any other non-array value fails the cast below,
            // outside the try, so its InvalidCastException is not wrapped.
            if (pDataIN is DBNull)
            {
                vObj = new object[] { "" };
            }
            else
            {
                vObj=  (object[])pDataIN;
            }
            
            try
            {
                object[] pObj;
                int res = com.Generic(vObj, out pObj);
                pDataOUT = pObj;
                return res;
            }
            catch (FaultException exception) { throw new COMException(exception.Message); }
            catch (CommunicationException exception2) { throw new COMException(exception2.GetType().FullName + Message); }
            catch (TimeoutException exception3) { throw new COMException(exception3.GetType().FullName + Message); }
            catch (Exception exception4) { throw new COMException(exception4.GetType().FullName + exception4.Message); }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                // A lost connection or timeout is reported as the full type name, two spaces, then
                // the inactivity text, for example "System.TimeoutException" followed by two
                // spaces and that text.
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + exception3.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + exception3.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // pArrPrograma must be an object[]; the cast is inside the try, so a wrong type
                // surfaces as a COMException starting with System.InvalidCastException.
                object[] vObj = (object[])pArrPrograma;
                object[] pObj;
                com.BuscarPathProgramaArreglo(vObj, pStParams, pStTipUsua, pStCodUsua , out pObj);
                pDataOUT = pObj;
            }
            catch (FaultException exception) { throw new COMException(exception.Message); }
            catch (CommunicationException exception2){ throw new COMException(exception2.GetType().FullName + "  " + Message); }
            catch (TimeoutException exception4) { throw new COMException(exception4.GetType().FullName + "  " + Message); }
            catch (Exception exception3) { throw new COMException(exception3.GetType().FullName + "  " + exception3.Message); }
        }
        

     

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] vObj = (object[])pDataIN;
                // The service's integer result is returned unchanged; casting and error mapping
                // match BuscarPathProgramaArreglo.
                return com.GenerarRMT(vObj);
            }
            catch (FaultException exception) { throw new COMException(exception.Message); }
            catch (CommunicationException exception2) { throw new COMException(exception2.GetType().FullName + "  " + Message); }
            catch (TimeoutException exception4) { throw new COMException(exception4.GetType().FullName + "  " + Message); }
            catch (Exception exception3) { throw new COMException(exception3.GetType().FullName + "  " + exception3.Message); }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Same cast rule as the other methods: a non-array input ends as a COMException
                // naming InvalidCastException.
                object[] vObj = (object[])pDataIN;
                com.AsignaEmpresa(vObj);
            }
            catch (FaultException exception) { throw new COMException(exception.Message); }
            catch (CommunicationException exception2) { throw new COMException(exception2.GetType().FullName + "  " + Message); }
            catch (TimeoutException exception4) { throw new COMException(exception4.GetType().FullName + "  " + Message); }
            catch (Exception exception3) { throw new COMException(exception3.GetType().FullName + "  " + exception3.Message); }
        }

        /// <summary>
        /// Retried once after a reconnect and fresh login on a lost connection. After a timeout the
        /// statement may already have run, so it reconnects and logs in again but reports the
        /// timeout instead of running it twice. pStError comes from the service on every successful
        /// path.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] vObj = (object[])pDataIN;
                object[] pObj;
                // pStError is filled by the service, so its content on success is whatever the
                // server reports.
                int res = com.EjecutarSQL(vObj, out pObj, out pStError);
                pDataOUT = pObj;
                return res;
            }
            catch (FaultException exception) { throw new COMException(exception.Message); }

            catch (CommunicationException)
            {
                // The retry is outside the try, so a second failure here reaches the COM caller
                // unwrapped, and a refused replayed login ends the call with InicializaServer's
                // COMException before the statement is sent.
                this.InicializaServer();
                // The input is cast again because vObj from the try block is out of scope in this
                // handler.
                object[] vObj = (object[])pDataIN;
                object[] pObj;
                int res = com.EjecutarSQL(vObj, out pObj, out pStError);
                pDataOUT = pObj;
                return res;
            }
            catch (TimeoutException exception4)
            {
                this.InicializaServer();
                throw new COMException(exception4.GetType().FullName + "  " + Message);
            }

            catch (Exception exception3) { throw new COMException(exception3.GetType().FullName  + "  " + exception3.Message); }
        }


        #endregion
    }
}
