/*
 * Adapts a WCF service channel for COM callers: each public method forwards its arguments to the
 * matching IKCoVariaWCF operation, turning untyped objects into object arrays on the way in and
 * back out. Set_Appserver must run first to build the channel, then ProgramLogin, whose input is
 * kept so the class can later rebuild the channel and log in again. After a communication or
 * timeout failure, some operations reconnect through InicializaServer and retry once, while others
 * only report it. Every other error reaches the caller as a COMException. Dispose closes or aborts
 * the channel depending on its state.
 */
using KactusDiscovery;
using System;
using System.Runtime.InteropServices;
using KCoVariaBD.ServiceReference;
using System.ServiceModel;
namespace KCoVariaBD
{
    /// <summary>
    /// AutoDual exposes all public members to COM clients, including the AS_ methods that satisfy
    /// Midas.IAppServer but are not part of IKCoVaria.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KCoVariaBD.KCoVaria")]
    [Guid("99D510D9-19FF-4466-87C3-3B759183811F")]
    [ComVisible(true)]
    public class KCoVaria : IKCoVaria, Midas.IAppServer, IDisposable
    {

        /// <summary>
        /// Channel to the remote service, replaced on every Set_Appserver call, including the one
        /// InicializaServer makes on reconnect. It stays null until Set_Appserver runs, so any
        /// service call made earlier ends in a generic COMException branch.
        /// </summary>
        private IKCoVariaWCF com;
        /// <summary>
        /// User-facing Spanish text saying the inactivity time was exceeded and asking the user to
        /// log in again. It is appended to the exception type name in most of the timeout and
        /// communication branches that do not retry.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        //variablespara restauracion de conexcion
        private object g_data_in, g_data_out;
        /// <summary>
        /// Error text from the most recent ProgramLogin; InicializaServer uses it as the
        /// COMException message when a reconnect login fails.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Endpoint saved by Set_Appserver so that InicializaServer rebuilds the channel to the
        /// same server and port.
        /// </summary>
        private string g_server, g_port;

        public KCoVaria()
        {
        }
        /// <summary>
        /// Rebuilds the channel and replays the last login input. ProgramLogin turns communication
        /// and timeout failures into a return of 1, so a failed reconnect ends here as a
        /// COMException carrying that error text. A successful one leaves com ready for the
        /// caller's single retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_server, g_port);
            // Only a result of 1 counts as a failed login; any other value is taken as success.
            if ((ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1))
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Stores the endpoint before creating the channel so a later reconnect reuses it.
        /// InicializaServer pairs this call with ProgramLogin, in that order.
        /// </summary>
        public void Set_Appserver(string server, string port)
        {
            g_server = server;
            g_port = port;
            com = new ServiceWrapper<IKCoVariaWCF>(server, port).Channel;
        }

        /// <summary>
        /// Applies updates through the service. FaultException derives from CommunicationException,
        /// so its catch must stay first: service-side faults are reported without a retry.
        /// Communication and timeout failures reconnect and retry once. The retry runs outside the
        /// try, so a second failure reaches the caller unwrapped.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado == null) { return DBNull.Value; }; // porque los TCOMdatasnapchaket no acepatn null.
                return resultado;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                // If the reconnect login fails, its COMException replaces the original error and
                // the retry below is skipped.
                InicializaServer();
                //re intentando
                object resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado == null) { return DBNull.Value; }; // porque los TCOMdatasnapchaket no acepatn null.
                return resultado;
            }
            catch (TimeoutException tex)
            {
                InicializaServer();
                //re intentando
                object resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado == null) { return DBNull.Value; }; // porque los TCOMdatasnapchaket no acepatn null.
                return resultado;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }

        }
        /// <summary>
        /// Fetches records. Params is normalised to an object array: an array passes unchanged,
        /// DBNull becomes {""}, and any other value is wrapped, so Params = 5 is sent as {5}. A
        /// null CommandText is sent as an empty string.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) { CommandText = ""; };
            if (Params is System.DBNull) { Params = ""; };
            object[] ParamsOut;
            if ((Params is object[]) && (!(Params is System.DBNull)))
            {
                ParamsOut = (object[])Params;
            }
            else
            {
                ParamsOut = new object[1]; ParamsOut[0] = Params;
            };
            try
            {
                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamsOut, ref OwnerData);
                // The caller's Params is reset to an empty string after a successful call; the
                // array returned through ParamsOut is not copied back.
                Params = "";
                return resultado;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                // Same reconnect-and-retry-once path as AS_ApplyUpdates, reusing the ParamsOut
                // array already built.
                InicializaServer();
                //re intentando
                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamsOut, ref OwnerData);
                Params = "";
                return resultado;
            }
            catch (TimeoutException tex)
            {
                InicializaServer();
                //re intentando
                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamsOut, ref OwnerData);
                Params = "";
                return resultado;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }

        }
        /// <summary>
        /// Data must be DBNull, which is replaced by {""}, or an object array. The cast sits
        /// outside the try, so any other type raises InvalidCastException directly instead of a
        /// COMException. Only communication failures reconnect and retry; a timeout is reported
        /// with the inactivity text.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] ParamIn;
            if (!(Data is System.DBNull))
            {
                ParamIn = (object[])Data;
            }
            else
            {
                ParamIn = new object[1]; ParamIn[0] = "";
            };
            try
            {
                return com.AS_DataRequest(ProviderName, ParamIn);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, ParamIn);
            }
            catch (TimeoutException tex)
            {
                // The message is the type name followed directly by the Spanish text, with no
                // separator between them.
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Same error rule as AS_DataRequest: one retry after a communication failure, while a
        /// timeout is reported rather than retried.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Same retry rule as AS_GetProviderNames. OwnerData comes back by reference from whichever
        /// attempt succeeds.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Same retry rule as AS_GetProviderNames, passing Row through untouched.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Runs a command with no retry at all. A communication failure is reported with its own
        /// message, not the inactivity text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Logs in, recording p_data_in before the call so InicializaServer can replay it. The
        /// input cast is inside the try, so a non-array input is reported as a COMException that
        /// carries only the message, without the type name.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;//para reinicializar
                object[] arregloOUT;
                int resultado = com.ProgramLogin((object[])p_data_in, out arregloOUT, out p_txtError);
                p_data_out = arregloOUT;
                return resultado;

            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                // Returning 1 with the message, instead of throwing, is the outcome
                // InicializaServer checks to raise its COMException. p_data_out is set to 0 here
                // rather than an array.
                p_data_out = 0;
                p_txtError = cex.Message;
                return 1;
            }
            catch (TimeoutException tex)
            {
                p_data_out = 0;
                p_txtError = tex.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
        }
        /// <summary>
        /// Same DBNull-to-{""} handling as AS_DataRequest, with the cast also outside the try.
        /// There is no retry: communication and timeout failures are both reported with the
        /// inactivity text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] arregloIN;
            if (pDataIN is System.DBNull)
            {
                arregloIN = new object[1]; arregloIN[0] = "";
            }
            else
            {
                arregloIN = (object[])pDataIN;
            };
            try
            {
                object[] arregloOUT;
                int resultado = com.Generic(arregloIN, out arregloOUT);
                pDataOUT = arregloOUT;
                return resultado;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// From here on, messages put two spaces between the type name and the text. None of these
        /// operations retry, except EjecutarSQL.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }


        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// The service's output array is handed back as an untyped object. A non-array pArrPrograma
        /// fails the cast inside the try and is reported as a COMException naming
        /// InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] vDataOUT;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out vDataOUT);
                pDataOUT = vDataOUT;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        /// <summary>
        /// Returns the service's integer result unchanged; errors follow the no-retry pattern
        /// above.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        /// <summary>
        /// Passes the array to the service with no return value; errors follow the no-retry pattern
        /// above.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Retries once after a communication or timeout failure, as AS_ApplyUpdates does. The
        /// input is cast again on the retry, and pStError and pDataOUT come from whichever attempt
        /// completes.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] vDataOUT;
                int vResultado = com.EjecutarSQL((object[])pDataIN, out vDataOUT, out pStError);
                pDataOUT = vDataOUT;
                return vResultado;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                object[] vDataOUT;
                int vResultado = com.EjecutarSQL((object[])pDataIN, out vDataOUT, out pStError);
                pDataOUT = vDataOUT;
                return vResultado;
            }
            catch (TimeoutException tex)
            {
                InicializaServer();
                object[] vDataOUT;
                int vResultado = com.EjecutarSQL((object[])pDataIN, out vDataOUT, out pStError);
                pDataOUT = vDataOUT;
                return vResultado;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// A faulted WCF channel cannot be closed gracefully, so it is aborted; any other state
        /// goes through Close. Nothing happens if Set_Appserver was never called.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                var channel = com as IClientChannel;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            };
        }






    }
}
