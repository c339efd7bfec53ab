/*
 * Forwards each AS_ provider call from COM callers to a session-based WCF service held in com,
 * turning WCF failures into COMException. A FaultException passes on the server's own message, and
 * any unexpected exception is wrapped with its full type name. On a CommunicationException all
 * methods but AS_Execute call InicializaServer, which builds a new channel and repeats the stored
 * login, then issue the call once more. The contract requires a session, so a new channel has no
 * login state, which is why every reconnect includes the login. A TimeoutException yields the
 * inactivity text, except in AS_GetRecords, which retries instead.
 */
namespace KGnHabdaBD
{
    using KGnHabdaBD.ServiceReference;
    using Midas;
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;

    public partial class KGnHabda : IAppServer, IDisposable
    {

        #region APPSERVER

        /// <summary>
        /// In this file the text is appended directly after the exception's full type name with no
        /// separator, for example "System.TimeoutException" followed at once by the text; the
        /// IKGnHabda methods insert two spaces instead.
        /// </summary>
        private const string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Channel created by Set_Appserver and replaced on every reconnect; no method checks it
        /// for null, so a call made before Set_Appserver fails with a NullReferenceException that
        /// the last catch wraps.
        /// </summary>
        private IAppServerService com;

        /// <summary>
        /// Calls the service once. After a CommunicationException it reconnects, logs in again and
        /// calls once more. A failure on that second call is not wrapped in COMException. After a
        /// TimeoutException the server may already have applied the delta, so it reconnects and
        /// logs in again but reports the timeout instead of sending the delta twice.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            
            try
            {
                object resultado = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, which COM interop hands to the caller as a
                // null Variant rather than an empty one.
                if (resultado == null)
                {
                    return DBNull.Value;
                }
                return resultado;
            }
            catch (FaultException exception)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // ahead of the CommunicationException one; otherwise a server-side error would
                // trigger a reconnect and a second call.
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // InicializaServer throws a COMException itself when the repeated login returns 1,
                // which ends the call before the retry.
                this.InicializaServer();
                object resultado = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado == null)
                {
                    return DBNull.Value;
                }
                return resultado;
            }
            catch (TimeoutException exception3)
            {
                this.InicializaServer();
                throw new COMException(exception3.GetType().FullName + Message);
            }
            catch (Exception exception2)
            {
                // Any other exception is reported as its full type name followed directly by its
                // message.
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText becomes empty and a DBNull Params becomes an empty string before
            // forwarding, so the service does not receive either null form.
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] parametros = null;
            // The contract takes an object[], so a single value is wrapped: a Params of 5 is sent
            // as { 5 }, and a DBNull, already turned into "", as { "" }.
            if (Params is object[])
            {
                parametros = (object[])Params;
            }
            else
            {
                parametros = new object[] { Params };
            }
            try
            {
                object resultado = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                // The parameters coming back from the service stay in parametros. The caller's
                // Params is always reset to an empty string on success.
                Params = "";
                return resultado;
            }

            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                // The retry is outside the try, so if it fails as well its exception reaches the
                // COM caller without COMException wrapping.
                object resultado = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return resultado;
            }
            catch (TimeoutException)
            {
                // Unlike the other AS_ methods, a timeout here leads to a reconnect and a second
                // call rather than an error.
                this.InicializaServer();
                object resultado = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return resultado;
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] datos = null;
            // Data must be an object[] or DBNull; DBNull is sent as { "" }, and any other type
            // fails this cast before the try, so its InvalidCastException reaches the caller
            // unwrapped.
            if (!(Data is DBNull))
            {
                datos = (object[])Data;
            }
            else
            {
                datos = new object[] { "" };
            }
            try
            {
                return this.com.AS_DataRequest(ProviderName, datos);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException )
            {
                this.InicializaServer();
                // As in the other retries, a second failure escapes unwrapped because this call
                // sits outside the try.
                return this.com.AS_DataRequest(ProviderName, datos);
            }
            catch (TimeoutException exception3)
            {
                // No reconnect happens here; the same channel stays in com for the next call.
                throw new COMException(exception3.GetType().FullName + Message);
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException )
            {
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + Message);
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData travels by reference both ways, so any change the service makes is
                // visible to the caller.
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException )
            {
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + Message);
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                // Row and RequestType are passed through unchanged; only OwnerData can come back
                // altered.
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException )
            {
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + Message);
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // Params and OwnerData are both by reference, so values the service writes into
                // them flow back to the caller.
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                // This is the only AS_ method that does not reconnect on a lost connection: only
                // the message is reported, and com keeps the same channel until another method
                // reconnects or Set_Appserver runs.
                throw new COMException(exception2.Message);
            }
            catch (TimeoutException exception4)
            {
                throw new COMException(exception4.GetType().FullName + Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }
        #endregion
    }
}
