/*
 * Bridges COM callers to a remote session-based service: each public method turns COM variants
 * into the object[] shapes the service contract expects, forwards the call over the channel held
 * in com, and reports service errors as COMException. Set_Appserver must run first, since it
 * stores the endpoint and creates com; ProgramLogin then keeps its input so a dropped session can
 * be rebuilt. Several methods react to a lost connection (and some to a timeout) by calling
 * InicializaServer, which recreates the channel and replays that login, and then repeat their call
 * once. Dispose closes or aborts the channel.
 */
using System.Runtime.InteropServices;
using Midas;
using System;
using System.ServiceModel;

namespace AppServerProxy
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("B9B3BFC2-BA49-42DD-86AA-A4BD8488B36C")]
    [ProgId("KTelviRiaBD.KTelviRia")]
    public class AppServerComClient : IAppServerComClient, IAppServer, IDisposable
    {
        /// <summary>
        /// An inactivity-timeout notice asking the user to log in again; it is appended to the
        /// exception type name when a call times out or, in methods that do not reconnect, loses
        /// its connection.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Service channel, null until Set_Appserver runs; a call that reaches it before then
        /// raises a NullReferenceException, which the general catch clause reports as a
        /// COMException.
        /// </summary>
        private ServiceReference.IAppServerService com;

        /// <summary>
        /// Input of the last ProgramLogin, kept so InicializaServer can log in again with the same
        /// data after rebuilding the channel.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// These two receive the outputs of the login replayed by InicializaServer; g_Txterror
        /// becomes the exception message when that login returns 1.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Endpoint recorded by Set_Appserver and reused by InicializaServer to build a new
        /// channel.
        /// </summary>
        string g_Servidor;
        string g_Servicio;

        #region "Interface COM+ (COM+ to CF)"
        /// <summary>
        /// A null result is returned as DBNull.Value so the COM caller receives a null variant
        /// rather than an empty one; both a lost connection and a timeout trigger one reconnect and
        /// retry.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result=com.AS_ApplyUpdates(ProviderName,Delta,MaxErrors,out ErrorCount,ref OwnerData);
                
                if (result == null)
                    return DBNull.Value;
                else
                    return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // FaultException derives from CommunicationException, so this clause has to come
                // first: a fault raised by the service is reported with its own message and never
                // triggers a reconnect.
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                // An exception thrown by InicializaServer or by the retried call is not caught by
                // the later clauses of this try, so it reaches the COM caller without the
                // type-name wrapping.
                InicializaServer();
                object res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (res == null)
                    return DBNull.Value;
                return res;
            }
            catch (TimeoutException t)
            {
                InicializaServer();
                object res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (res == null)
                    return DBNull.Value;
                return res;
            }
            catch (Exception ex)
            {
                // Any other failure is reported as the exception's full type name directly
                // followed by its message, with no separator.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// CommandText null is sent as an empty string, and the ref Params variant is normalised
        /// into the object[] the contract requires.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {            
          
            if (CommandText == null) CommandText = "";
            if (Params is DBNull)
                Params = "";

            // A value that is already an array is passed as is; anything else is wrapped, e.g.
            // DBNull gives [""], 5 gives [5], and object[] {1, 2} goes through unchanged.
            object[] p;
            if (Params is object[] && !(Params is DBNull))
                p = (object[])Params;
            else
            {
                p = new object[1];
                p[0] = Params;
            }
            try
            {
                object res= com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref   OwnerData);
                // Params is handed back to the caller as an empty string; values the service
                // writes into p through its ref parameter are not copied back.
                Params = "";
                return res;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                // Connection loss and timeout both reconnect and retry once with the same array p.
                InicializaServer();
                object res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref   OwnerData);
                Params = "";
                return res;
            }
            catch (TimeoutException t)
            {
                InicializaServer();
                object res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref   OwnerData);
                Params = "";
                return res;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pData;
            // The cast to object[] happens before the try, so a value that is neither DBNull nor
            // an array escapes as an InvalidCastException rather than a COMException.
            if (!(Data is DBNull))            
                pData = (object[])Data;
            else
            {
                pData = new object[1];
                pData[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, pData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                // Only a lost connection is retried here; a timeout is reported as its type name
                // followed by Message, without retrying.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, pData);
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + Message);                
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            

        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                // Same pattern as AS_DataRequest: one reconnect and retry on connection loss, none
                // on timeout.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + Message);                
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }            
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                // OwnerData is passed by reference in both attempts, so the retry sees whatever
                // the failed call left in it.
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + Message);                
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }            
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                // Reconnects and retries only on connection loss, like AS_GetProviderNames.
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + Message);                
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other AS_ methods, neither connection loss nor timeout is retried; a lost
        /// connection is reported with its own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                throw new COMException(c.Message);
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + Message);                
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        #region "Interface com+ (COM+ to WCF)

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast so InicializaServer can replay exactly what the caller
                // sent.
                g_data_in = p_data_in;
                object[] in_aparams = (object[])p_data_in;
                object[] out_aparams;
                int res = com.ProgramLogin(in_aparams, out out_aparams, out p_txtError);
                p_data_out = out_aparams;
                return res;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                // Connection loss and timeout are not thrown: the method returns 0, with
                // p_data_out set to a boxed 0 and the exception text in p_txtError. Since
                // InicializaServer only treats 1 as failure, a replayed login that ends here lets
                // the retry go ahead.
                p_data_out = 0;
                p_txtError = c.Message;
                return 0;
            }
            catch (TimeoutException t)
            {
                p_data_out = 0;
                p_txtError = t.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// Método genérico para ejecutar llamados a la BD.
        /// </summary>        
        /// <param name="pDataIN">Parámetros de entrada. un vector de objetos</param>
        /// <param name="pDataOUT">Parámetros de salida.</param>
        
        public int Generic(object pDataIN, out object pDataOUT)
        {
            // DBNull becomes the one-element array [""]; anything else is cast to object[] before
            // the try, so a non-array value raises an InvalidCastException outside the error
            // translation.
            object[] _pDataIN;
            if (pDataIN is DBNull)
            {
                _pDataIN = new object[1];
                _pDataIN[0] = "";
            }
            else
                _pDataIN = (object[])pDataIN;

            try
            {
                object[] _pDataOUT;
                int result = com.Generic(_pDataIN, out _pDataOUT);
                pDataOUT = _pDataOUT;
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                // This method and the ones after it, except EjecutarSQL, never reconnect:
                // connection loss and timeout are both reported as the exception type name plus
                // Message.
                throw new COMException(c.GetType().FullName + Message);                
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + Message);                
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                // From here on, type name and message are separated by two spaces.
                throw new COMException(c.GetType().FullName + "  " + Message);                
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + "  " + Message);                
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                throw new COMException(c.GetType().FullName + "  " + Message);                
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + "  " + Message);                
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams,
                                                  string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array input is reported as a COMException
                // naming System.InvalidCastException.
                object[] _pDataIN = (object[])pArrPrograma;
                object[] _pDataOUT;
                com.BuscarPathProgramaArreglo(_pDataIN, pStParams, pStTipUsua, pStCodUsua, out _pDataOUT);
                pDataOUT = _pDataOUT;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                throw new COMException(c.GetType().FullName + "  " + Message);                
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + "  " + Message);                
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // Same as above: a bad input type is caught and wrapped, not thrown raw.
                object[] _pDataIN = (object[])pDataIN;
                return com.GenerarRMT(_pDataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                throw new COMException(c.GetType().FullName + "  " + Message);               
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + "  " + Message);               
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIN;
                com.AsignaEmpresa(_pDataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                throw new COMException(c.GetType().FullName + "  " + Message);               
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Connection loss and timeout both trigger InicializaServer and one retry with the same
        /// input.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIN;
                object[] _pDataOUT;
                int result = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;

                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                InicializaServer();
                // Cast again because the variable declared in the try block is out of scope in the
                // catch.
                object[] _pDataIN = (object[])pDataIN;
                object[] _pDataOUT;
                int result = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;

                return result;
            }
            catch (TimeoutException t)
            {
                InicializaServer();
                object[] _pDataIN = (object[])pDataIN;
                object[] _pDataOUT;
                int result = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;

                return result;

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }


        /// <summary>
        /// Same shape as EjecutarSQL but without reconnecting; connection loss and timeout are
        /// reported with Message.
        /// </summary>
        public int Localiza(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] _pDataIN = (object[])pDataIn;
                object[] _pDataOUT;
                int result = com.Localiza(_pDataIN, out _pDataOUT, out pStError);
                pDataOut = _pDataOUT;
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                throw new COMException(c.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        

        #endregion


        /// <summary>
        /// Recreates the channel from the stored endpoint, then replays the last login with its
        /// stored input. A return of 1 is taken as a failed login and raised with the server's
        /// error text; any other value, including the 0 ProgramLogin gives on connection loss, lets
        /// the caller go on to retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_Servidor, g_Servicio);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// Records the server and service names for later reconnects and replaces com with the
        /// channel of a new KactusDiscovery.ServiceWrapper built for them.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStServicio)
        {
            g_Servidor = pStServidor;
            g_Servicio = pStServicio;            
            com = new KactusDiscovery.ServiceWrapper<AppServerProxy.ServiceReference.IAppServerService>
                   (pStServidor, pStServicio).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A faulted WCF channel is aborted because Close would throw on it; otherwise it is
        /// closed. Nothing happens if Set_Appserver was never called.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }

    }
}
