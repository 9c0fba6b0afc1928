/*
 * Declares the COM-visible contract, with a fixed interface GUID, that KSoResol implements:
 * choosing the application server, logging in, and passing object arrays and strings through to
 * remote operations such as SQL execution and the server date lookup.
 */
using System;
using System.Runtime.InteropServices;

namespace KSoResolBD
{
	[ComVisible(true)]
	[Guid("C2C12DF0-A834-43A0-B9F1-4FA1C1BCC25A")]
	public interface IKSoResol
	{
        void Set_Appserver(string host, string port);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);


    
	}
}
