// Stand-in for the Kactus application server, which cannot be had here: it hosts IKSoResolWCF on
// net.tcp://localhost:{port}/KSoResolWCF, prints a line for each call, and answers each call with a
// string that names the session's user (and company), the operation and the arguments that reached it.
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KSoResolBD.ServiceReference;

namespace KSoResolWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KSoResolWCF : IKSoResolWCF
    {
        string user, company;

        static void Main(string[] args)
        {
            Start(int.Parse(args[0]));
            Console.WriteLine("KSoResolWCF listening on port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Start(int port)
        {
            ServiceHost host = new ServiceHost(typeof(KSoResolWCF));
            host.AddServiceEndpoint(typeof(IKSoResolWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/KSoResolWCF");
            host.Open();
            return host;
        }

        static string Show(object value)
        {
            if (value is object[]) return "{" + string.Join(", ", ((object[])value).Select(Show)) + "}";
            if (value is byte[]) return BitConverter.ToString((byte[])value);
            if (value is string) return "'" + value + "'";
            return value == null ? "null" : value.ToString();
        }

        string Answer(string operation, params object[] args)
        {
            string call = operation + "(" + string.Join(", ", args.Select(Show)) + ")";
            Console.WriteLine(call);
            if (user == null)
                throw new FaultException("La sesion no ha hecho ProgramLogin");
            return user + (company == null ? "" : "@" + company) + " " + call;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin(" + Show(pDataIN) + ")");
            pDataOUT = new object[] { pDataIN[0] };
            pStError = "";
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Falta el usuario";
                return 1;
            }
            user = (string)pDataIN[0];
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Answer("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Count;
            return Answer("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Answer("AS_DataRequest", ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            return Answer("AS_GetProviderNames");
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Answer("AS_GetParams", ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Answer("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Answer("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = new object[] { Answer("Generic", (object)pDataIN) };
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Answer("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Answer("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = new object[] { Answer("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua) };
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Answer("GenerarRMT", (object)pDataIN);
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Answer("AsignaEmpresa", (object)pDataIN);
            company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new object[] { Answer("EjecutarSQL", (object)pDataIN) };
            pStError = "";
            return 0;
        }
    }
}
