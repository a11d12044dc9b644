/*
 * COM-visible interface with a fixed GUID declaring the calls COM clients bind to for choosing the
 * server endpoint, logging in, and running generic, SQL and lookup requests.
 */
using System;
using System.Runtime.InteropServices;

namespace AppServerProxy
{
    [Guid("32C12023-1C27-4C2A-ADD7-0D7CA97667BE")]
    [ComVisible(true)]
    public interface IAppServerComClient
    {

        /// <summary>
        /// Creates the channel every other call uses, so it must be called first.
        /// </summary>
        void Set_Appserver(string pStServidor, string pStServicio);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams,
                                        string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

        int Localiza(object pDataIn, out object pDataOut, out string pStError);
    }
}
