/*
 * Declares the COM-visible contract that KGnHabda implements, exposing login, generic data calls,
 * SQL execution and server-date lookup through object parameters that COM callers pass as
 * Variants.
 */
namespace KGnHabdaBD
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The fixed Guid is the interface identity registered COM clients bind to, so changing it
    /// breaks existing bindings.
    /// </summary>
    [ComVisible(true), Guid("77AFDE73-289B-4CD7-8AE4-AEE3F9370CAF")]
    public interface IKGnHabda
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);


    }
}
