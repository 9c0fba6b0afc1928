/*
 * Exposes a COM-visible object that forwards the Midas IAppServer data-provider calls and the
 * IKSoResol operations to a session-based WCF service through the single channel held in com.
 * Set_Appserver must run first to build that channel, and ProgramLogin remembers its input so that
 * InicializaServer can rebuild the channel and log in again with the same data. COM variants
 * arrive as object and are converted to the object arrays the service contract expects; several
 * methods map DBNull to an empty string first. Every forwarding method rethrows a service fault as
 * a COMException. Some methods reconnect once and repeat the call after a communication error or
 * timeout, and others report those errors at once.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;






namespace KSoResolBD
{
    /// <summary>
    /// The dual class interface and the ProgId let COM clients bind early through the generated
    /// interface or create the object late by name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("9A5A401F-1B34-4367-9D7D-A0A64E9D7F53")]
    [ProgId("KSoResolBD.KSoResol")]
    public class KSoResol : IKSoResol, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Fixed user-facing text appended after the exception type name when a communication error
        /// or timeout is reported without a retry.
        /// </summary>
        const string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// WCF channel proxy built by Set_Appserver; it is null until then and replaced on every
        /// reconnect. The contract requires a session, so a new channel means a new service
        /// session.
        /// </summary>
        ServiceReference.IKSoResolWCF com;

        /// <summary>
        /// g_data_in keeps the last ProgramLogin input so a reconnect can send it again; g_data_out
        /// only receives the output of that replayed login.
        /// </summary>
        object g_data_in, g_data_out;
        
        /// <summary>
        /// g_Txterror takes the error text of a replayed login; g_host and g_port hold the last
        /// Set_Appserver arguments for reuse on reconnect.
        /// </summary>
        string g_Txterror,g_host,g_port;

        /// <summary>
        /// Leaves com null. Until Set_Appserver runs, the forwarding methods fail with a
        /// NullReferenceException, which their general catch turns into a COMException.
        /// </summary>
        public KSoResol()
        {
        }

        /// <summary>
        /// Reconnects by building a fresh channel to the stored host and port, then replays the
        /// stored login. Only a result of 1 is treated as a failed login and thrown. ProgramLogin
        /// reports a communication error or timeout by returning 0, so that case doesn't throw
        /// here, and the caller's retry goes ahead on the new channel.
        /// </summary>
        void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }

        #region IAppServer Members

        /// <summary>
        /// Forwards a delta to the provider. A communication error or timeout causes one reconnect
        /// and one repeated call. Anything the repeated call throws leaves the method unwrapped,
        /// because the later catch clauses don't cover code inside a catch block.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, so the COM caller receives a null variant
                // rather than an empty reference.
                if (obj == null)
                    return DBNull.Value;
                else return obj;
            }
            catch (FaultException e)
            {
                // FaultException derives from CommunicationException, so it must be caught first:
                // a fault raised by the service is reported with its own message and never causes
                // a reconnect.
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // The channel may be unusable after a communication error, so it is rebuilt and
                // the login is replayed before the second attempt.
                InicializaServer();
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                    return DBNull.Value;
                else return obj;
            }
            catch (TimeoutException e)
            {
                InicializaServer();
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                    return DBNull.Value;
                else return obj;
            }
            catch (Exception e)
            {
                // Any other exception, including a NullReferenceException from a missing channel,
                // is rethrown with its full type name placed directly before the message.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Normalises the COM arguments before the call: a null CommandText becomes an empty
        /// string, and Params always becomes an object array. For example, Params = 7 is sent as
        /// {7}, DBNull as {""}, and an existing object[] is sent unchanged.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";
            
                if (Params is System.DBNull)
                    Params = "";
                
                Object[] objs;
                if (Params is Object[] && !(Params is System.DBNull))
                    objs = (Object[])Params;
                else
                {
                    objs = new Object[1];
                    objs[0] = Params;
                }

            try{
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objs, ref OwnerData);
                // On success the caller's Params is overwritten with an empty string; whatever the
                // service writes back into objs through the ref argument is not passed on.
                Params = "";
                return obj;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Same single retry as AS_ApplyUpdates, reusing the already converted objs array.
                InicializaServer();
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objs, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (TimeoutException e)
            {
                InicializaServer();
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objs, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull or an object array. The cast runs before the try, so any other value
        /// fails with an InvalidCastException that is not turned into a COMException. DBNull is
        /// sent as {""}.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            Object[] objs;

            if (!(Data is System.DBNull))
                objs = (Object[])Data;
            else
            {
                objs = new Object[1];
                objs[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, objs);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Only a communication error triggers a reconnect and retry here; a timeout is
                // reported at once with the fixed Message text.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, objs);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Same error handling as AS_DataRequest: one reconnect and retry after a communication
        /// error, and a COMException for a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// OwnerData travels to the service and back by reference; errors are handled as in
        /// AS_DataRequest.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
           
        }

        /// <summary>
        /// Row is passed as a plain object and is not converted to an array; errors follow the
        /// AS_DataRequest pattern.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row,
            int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {

                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Unlike the other IAppServer methods, this one has no retry: a communication error is
        /// rethrown at once as a COMException carrying only the exception message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message); 
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        #endregion


        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Stores the raw input before the call, so InicializaServer can replay it later even when
        /// this attempt fails. p_data_in must be an object array; a failed cast surfaces as a
        /// COMException. On a communication error or timeout, the method returns 0, sets p_data_out
        /// to the boxed integer 0 and puts the exception text in p_txtError instead of throwing.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out,  out string p_txtError)
        {

            try
            {
                g_data_in = p_data_in;
                Object[] objs = (Object[])p_data_in;
                Object[] output;
                int result = com.ProgramLogin(objs, out output, out p_txtError);
                p_data_out = output;
                return result;
            }
            catch (FaultException e)
            {
               
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
        }

        /// <summary>
        /// DBNull input is sent as {""}. Any other value must be an object array, and a failed cast
        /// happens before the try, so it is not wrapped. There is no reconnect: communication
        /// errors and timeouts both become a COMException with the type name and the Message text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {

            Object[] objs;

            if (pDataIN is System.DBNull)
            {
                objs = new Object[1];
                objs[0] = "";
            }
            else
                objs = (Object[])pDataIN;

            try
            {
                Object[] output;
                int result = com.Generic(objs, out output);
                pDataOUT = output;
                return result;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }



        }

        /// <summary>
        /// Returns the service's date and time. Errors are never retried; as in the methods below,
        /// the type name and the text are joined by two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {

            

            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName+"  "+e.Message);
            }



        }

        /// <summary>
        /// Passes the program code straight through, with the same no-retry error handling as
        /// BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {

            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }



        }

        /// <summary>
        /// pArrPrograma must be an object array. The cast is inside the try, so a wrong type is
        /// reported as a COMException with its type name.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT)
        {

            try
            {
                Object[] arrPrograma = (Object[])pArrPrograma;
                Object[] output;
                com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out output);
                pDataOUT = output;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        /// <summary>
        /// Returns the service's integer result unchanged. A null pDataIN passes the cast and is
        /// sent as a null array.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {


            try
            {
                Object[] arrObj = (Object[])pDataIN;
                return com.GenerarRMT(arrObj);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }



        }

        /// <summary>
        /// Same conversion and error handling as GenerarRMT, but with no result.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {

            try
            {
                Object[] objs = (Object[])pDataIN;
                com.AsignaEmpresa(objs);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }


        }


        /// <summary>
        /// Retries once after a communication error or timeout, like AS_ApplyUpdates, and casts
        /// pDataIN again before the repeated call; an exception from that repeat is not wrapped.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {

            try
            {
                Object[] arrObj = (Object[])pDataIN;
                Object[] objs;
                int result = com.EjecutarSQL(arrObj, out objs, out pStError);
                pDataOUT = objs;
                return result;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                Object[] arrObj = (Object[])pDataIN;
                Object[] objs;
                int result = com.EjecutarSQL(arrObj, out objs, out pStError);
                pDataOUT = objs;
                return result;
            }
            catch (TimeoutException e)
            {
                InicializaServer();
                Object[] arrObj = (Object[])pDataIN;
                Object[] objs;
                int result = com.EjecutarSQL(arrObj, out objs, out pStError);
                pDataOUT = objs;
                return result;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }



        }




        #region IDisposable Members

        /// <summary>
        /// Aborts a faulted channel, because calling Close on a faulted WCF channel throws; any
        /// other channel is closed gracefully.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }

        }


        #endregion



        /// <summary>
        /// Records the host and port for later reconnects and replaces com with a new channel from
        /// ServiceWrapper. Calling it again switches to a new channel and therefore a new service
        /// session.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
                ServiceWrapper<ServiceReference.IKSoResolWCF> myService =
                    new ServiceWrapper<ServiceReference.IKSoResolWCF>(host, port);
                com = myService.Channel;

        }

        
    }
}
