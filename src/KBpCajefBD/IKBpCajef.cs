/*
 * Declares the contract that COM clients call under this fixed interface GUID: set the service
 * host, log in, and pass program, server-date, company, RMT and SQL requests on to a server.
 */
using System;
using System.Runtime.InteropServices;

namespace KBpCajefBD
{
    [ComVisible(true)]
    [Guid("D1DD18C1-3405-4E94-8A18-22329DE695E3")]
    public interface IKBpCajef
    {
        // Set Service Host Configuration
        void Set_Appserver(string host, string port);

        // Login Programa
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        /// <summary>
        /// Array arguments cross COM as object variants, and the implementation casts them to
        /// object arrays before sending them on.
        /// </summary>
        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

    }
}
