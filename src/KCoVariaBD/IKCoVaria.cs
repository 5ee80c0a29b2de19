/*
 * Declares the COM contract, pinned by its Guid, that COM clients use to choose a server, log in
 * and call service operations. Most data travels as untyped objects, which the implementing class
 * casts to object arrays.
 */
using System;
using System.Runtime.InteropServices;
namespace KCoVariaBD
{
    [ComVisible(true)]
    [Guid("E6374758-096E-47D5-B964-53DF3D0F8669")]
    public interface IKCoVaria
    {
        void Set_Appserver(string server, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN,out object pDataOUT, out string pStError);
    }
}
