/*
 * Acts as a COM-callable proxy that passes each client call, including the Midas.IAppServer
 * provider calls, to a session-based WCF service through the channel held in com. Set_Appserver
 * must run first to build that channel and save the host and port. ProgramLogin saves its input so
 * that InicializaServer can rebuild the channel and log in again. Service faults and other
 * exceptions are rethrown as COMException. Several read calls reconnect and retry once, while
 * AS_ApplyUpdates and EjecutarSQL reconnect but report the error, and Dispose closes or aborts the
 * channel.
 */
using System;
using KactusDiscovery;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KBpCajefBD.ServiceReference;

namespace  KBpCajefBD
{ 

/// <summary>
/// COM clients create this object by this ProgId and class GUID, so changing either breaks existing
/// registrations.
/// </summary>
[ComVisible(true)]
[ClassInterface(ClassInterfaceType.AutoDual)]
[Guid("310A4D54-F78D-4E3D-AE9C-CD0DDB075266")]
[ProgId("KBpCajefBD.KBpCajef")]
public class KBpCajef : IKBpCajef, Midas.IAppServer, IDisposable
{
    // Variables
    private IKBpCajefWCF com;
    /// <summary>
    /// User-facing inactivity text added after the exception type name when a call fails by
    /// communication error or timeout. The Midas and Generic methods add it directly, and the
    /// others add it after two spaces.
    /// </summary>
    String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
    /// <summary>
    /// g_data_in keeps the last ProgramLogin input so InicializaServer can repeat that login.
    /// g_data_out and g_Txterror only receive the outputs of the repeated login, including the
    /// error text used when it returns 1.
    /// </summary>
    Object g_data_in, g_data_out;
    String g_Txterror;
    /// <summary>
    /// Set by Set_Appserver and read again by InicializaServer to reconnect to the same address.
    /// </summary>
    String g_host, g_port;

    #region IKBpCajef Members

    /// <summary>
    /// COM creates the object through this parameterless constructor, which builds no channel. com
    /// stays null until Set_Appserver is called.
    /// </summary>
    public KBpCajef()
    {
    }

    #endregion

    #region "Facilitar Reconexion y Configuracion del Service Host"
    /// <summary>
    /// Rebuilds the channel from the saved host and port, then repeats the login with the saved
    /// input. Only a login result of 1 raises a COMException. ProgramLogin returns 0 when its own
    /// call fails by communication error or timeout, so that case passes without an exception. This
    /// runs inside catch blocks, so anything it throws leaves the calling method without going
    /// through that method's other handlers.
    /// </summary>
    private void InicializaServer()
    {
        Set_Appserver(g_host,g_port);
        if (ProgramLogin(g_data_in,out g_data_out,out g_Txterror) == 1)
            throw new COMException(g_Txterror);
    }
    /// <summary>
    /// Host and port are saved before the channel is built so that InicializaServer can connect to
    /// the same address again.
    /// </summary>
    public void Set_Appserver(string host, string port)
    {
        // Guarda Credenciales
        g_host = host;
        g_port = port;
        // Conecta a WCF
        com = new ServiceWrapper<IKBpCajefWCF>(host, port).Channel;
    }
    #endregion

    #region "Eventos"
    void OnChannelFaulted(object sender, EventArgs e)
    {
    }

    public void Dispose()
    {
        // Does nothing if Set_Appserver was never called.
        if (com != null)
        {
            // When closing Faulted WCF channel, throws the following Exception:
            // The communication object, System.ServiceModel.Security.SecuritySessionSecurityTokenProvider, cannot be used for communication because it is in the Faulted state.
            IClientChannel channel = (IClientChannel)com;
            if (channel.State == CommunicationState.Faulted)
                channel.Abort();
            else
                channel.Close();
        }
    }
    #endregion

    #region "Funciones"
    /// <summary>
    /// Sends the delta once. FaultException must stay ahead of CommunicationException, which it
    /// derives from, or service faults would trigger a reconnect. The same order holds in every
    /// method below.
    /// </summary>
    public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
    {
        try
        {
            object dr = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
            // A null result is returned to COM as DBNull.Value, so the client receives a null
            // variant.
            return dr == null ? DBNull.Value : dr;
        }
        catch (FaultException fault)
        {
            throw new COMException(fault.Message);
        }
        catch (CommunicationException e)
        {
            InicializaServer();
            // No reenvia el delta: el servidor pudo haberlo aplicado ya
            throw new COMException(e.GetType().FullName + Message);
        }
        catch (TimeoutException e)
        {
            // A timeout is handled like a communication failure: reconnect, then report the error
            // instead of resending the delta.
            InicializaServer();
            throw new COMException(e.GetType().FullName + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + ex.Message);
        }
    }

    /// <summary>
    /// Normalises the COM inputs before the call: a null CommandText becomes an empty string, and
    /// Params is always sent as an object array. For example, Params = DBNull becomes "" and then {
    /// "" }, Params = 5 becomes { 5 }, and an object array is sent unchanged.
    /// </summary>
    public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object Params, ref object OwnerData)
    {
        if (CommandText == null)
            CommandText = "";
        if (Params is DBNull)
            Params = ""; 
        object[] old_parameters;
        if (!(Params is DBNull) && (Params is object[]))
            old_parameters = (object[])Params;
        else
            old_parameters = new Object[1] { Params };

		try
        {
            object dr = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref old_parameters, ref OwnerData);
            // Resetea
            Params = "";
            return dr;
        }
        catch (FaultException fault)
        {
            throw new COMException(fault.Message);
        }
        catch (CommunicationException)
        {
            // Reconnects and retries once with the same arguments. If the retry fails too, its
            // exception leaves the method without COMException wrapping. The timeout handler below
            // works the same way.
            InicializaServer();
            object dr = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref old_parameters, ref OwnerData);
            // Resetea
            Params = "";
            return dr;
        }
        catch (TimeoutException)
        {
            InicializaServer();
            object dr = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref old_parameters, ref OwnerData);
            // Resetea
            Params = "";
            return dr;
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + ex.Message);
        }
    }

    /// <summary>
    /// DBNull is sent as { "" }. Any other Data must already be an object array, and this cast runs
    /// before the try, so a mismatch escapes as an InvalidCastException rather than a COMException.
    /// </summary>
    public object AS_DataRequest(string ProviderName, object Data)
    {
        object[] old_parameters;
        if (!(Data is DBNull))
            old_parameters = (object[])Data;
        else
            old_parameters = new Object[1] { "" };
        try
        {
            return com.AS_DataRequest(ProviderName, old_parameters);
        }
        catch (FaultException fault)
        {
            throw new COMException(fault.Message);
        }
        catch (CommunicationException)
        {
            // Only communication failures reconnect and retry here; a timeout is reported without
            // reconnecting.
            InicializaServer();
            return com.AS_DataRequest(ProviderName, old_parameters);
        }
        catch (TimeoutException e)
        {
            throw new COMException(e.GetType().FullName + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + ex.Message);
        }
    }

    /// <summary>
    /// Follows the same pattern as AS_DataRequest: one reconnect and retry on communication
    /// failure, and no retry on timeout.
    /// </summary>
    public object AS_GetProviderNames()
    {
        try
        {
            return com.AS_GetProviderNames();
        }
        catch (FaultException fault)
        {
            throw new COMException(fault.Message);
        }
        catch (CommunicationException)
        {
            InicializaServer();
            return com.AS_GetProviderNames();
        }
        catch (TimeoutException e)
        {
            throw new COMException(e.GetType().FullName + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + ex.Message);
        }
    }

    /// <summary>
    /// OwnerData is passed by reference to the service, so the value the service sends back
    /// replaces the caller's.
    /// </summary>
    public object AS_GetParams(string ProviderName, ref object OwnerData)
    {
        try
        {
            return com.AS_GetParams(ProviderName, ref OwnerData);
        }
        catch (FaultException fault)
        {
            throw new COMException(fault.Message);
        }
        catch (CommunicationException)
        {
            InicializaServer();
            return com.AS_GetParams(ProviderName, ref OwnerData);
        }
        catch (TimeoutException e)
        {
            throw new COMException(e.GetType().FullName + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + ex.Message);
        }
    }

    /// <summary>
    /// Row is forwarded as received, without the DBNull or array conversion used by AS_DataRequest.
    /// </summary>
    public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
    {
        try
        {
            return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
        }
        catch (FaultException fault)
        {
            throw new COMException(fault.Message);
        }
        catch (CommunicationException)
        {
            InicializaServer();
            return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
        }
        catch (TimeoutException e)
        {
            throw new COMException(e.GetType().FullName + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + ex.Message);
        }
    }

    /// <summary>
    /// Never reconnects. A communication failure, like a service fault, becomes a COMException
    /// carrying only the exception message.
    /// </summary>
    public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
    {
        try
        {
            com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
        }
        catch (FaultException fault)
        {
            throw new COMException(fault.Message);
        }
        catch (CommunicationException fault)
        {
            throw new COMException(fault.Message);
        }
        catch (TimeoutException e)
        {
            throw new COMException(e.GetType().FullName + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + ex.Message);
        }
    }

    /// <summary>
    /// Saves the input before the call so InicializaServer can repeat this login later. A
    /// communication failure or timeout does not throw: the method returns 0, sets p_data_out to
    /// the integer 0 and puts the exception message in p_txtError. An input that is not an object
    /// array ends in a COMException through the last handler.
    /// </summary>
    public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
    {
        try
        {   
            g_data_in = p_data_in;
            object[] arr = (object[])p_data_in; 
            object[] datos;
            int result = com.ProgramLogin(arr, out datos, out p_txtError);
            p_data_out = datos;
            return result;
        }
        catch (FaultException fault)
        {
            throw new COMException(fault.Message);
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
        catch (Exception ex)
        {
            throw new COMException(ex.Message);
        }
    }

    public int Generic(object pDataIN, out object pDataOUT)
    {
        object[] arrIN;
        // DBNull input is sent as { "" }. Other input is cast before the try, so a value that is
        // not an array raises an InvalidCastException without wrapping.
        if (pDataIN is System.DBNull)
            arrIN = new Object[1] { "" };
        else
            arrIN = (object[])pDataIN;
        try
        {
            object[] datos;
            int result = com.Generic(arrIN, out datos);
            pDataOUT = datos;
            return result;
        }
        catch (FaultException fault)
        {
            throw new COMException(fault.Message);
        }
        catch (CommunicationException e)
        {
            // Generic does not reconnect; communication failures and timeouts are only reported.
            throw new COMException(e.GetType().FullName + Message);
        }
        catch (TimeoutException e)
        {
            throw new COMException(e.GetType().FullName + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + ex.Message);
        }
    }

    /// <summary>
    /// This method and the ones after it, up to AsignaEmpresa, report communication failures and
    /// timeouts as COMException without reconnecting.
    /// </summary>
    public DateTime BuscarFechaServidor()
    {
        try
        {
            return com.BuscarFechaServidor();
        }
        catch (FaultException fault)
        {
            throw new COMException(fault.Message);
        }
        catch(CommunicationException e)
        {
            throw new COMException(e.GetType().FullName + "  " + Message);
        }
        catch(TimeoutException e)
        {
            throw new COMException(e.GetType().FullName + "  " + Message);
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
        catch (FaultException fault)
        {
            throw new COMException(fault.Message);
        }
        catch (CommunicationException e)
        {
            throw new COMException(e.GetType().FullName + "  " + Message);
        }
        catch (TimeoutException e)
        {
            throw new COMException(e.GetType().FullName + "  " + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + ex.Message);
        }
    }

    public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
    {
        try
        {
            // The cast runs inside the try, so a pArrPrograma that is not an array is reported as
            // a COMException through the last handler. GenerarRMT, AsignaEmpresa and EjecutarSQL
            // do the same.
            object[] arrPrograma = (object[])pArrPrograma;
            object[] datos;
            com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out datos);
            pDataOUT = datos;
        }
        catch (FaultException fault)
        {
            throw new COMException(fault.Message);
        }
        catch (CommunicationException e)
        {
            throw new COMException(e.GetType().FullName + "  " + Message);
        }
        catch (TimeoutException e)
        {
            throw new COMException(e.GetType().FullName + "  " + Message);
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
            object[] arrIN = (object[])pDataIN;
            return com.GenerarRMT(arrIN);
        }
        catch (FaultException fault)
        {
            throw new COMException(fault.Message);
        }
        catch (CommunicationException e)
        {
            throw new COMException(e.GetType().FullName + "  " + Message);
        }
        catch (TimeoutException e)
        {
            throw new COMException(e.GetType().FullName + "  " + Message);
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
            object[] arrIN = (object[])pDataIN;
            com.AsignaEmpresa(arrIN);
        }
        catch (FaultException fault)
        {
            throw new COMException(fault.Message);
        }
        catch (CommunicationException e)
        {
            throw new COMException(e.GetType().FullName + "  " + Message);
        }
        catch (TimeoutException e)
        {
            throw new COMException(e.GetType().FullName + "  " + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + ex.Message);
        }
    }
    /// <summary>
    /// Sends the statement once. On a communication failure or timeout it reconnects, so later
    /// calls use a new channel, and then reports the error to the caller.
    /// </summary>
    public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
    {
        try
        {
            object[] arrIN = (object[])pDataIN;
            object[] arrOUT;
            int result = com.EjecutarSQL(arrIN, out arrOUT, out pStError);
            pDataOUT = arrOUT;
            return result;
        }
        catch (FaultException fault)
        {
            throw new COMException(fault.Message);
        }
        catch (CommunicationException e)
        {
            InicializaServer();
            // No repite la sentencia: el servidor pudo haberla ejecutado ya
            throw new COMException(e.GetType().FullName + "  " + Message);
        }
        catch (TimeoutException e)
        {
            // A timeout is handled the same way as the communication failure above.
            InicializaServer();
            throw new COMException(e.GetType().FullName + "  " + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + ex.Message);
        }
    }    
    #endregion


}

}
