// Stand-in del servidor de aplicaciones Kactus: no es el servidor real. No guarda base de datos;
// responde cada llamada con sus propios argumentos e imprime una linea por llamada.
// Uso: mono KBpCajefServer.exe <host> <port>
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KBpCajefBD.ServiceReference;

namespace KBpCajefServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KBpCajefWCF : IKBpCajefWCF
    {
        // Proveedores pedidos en esta sesion
        private List<string> proveedores = new List<string>();

        public static ServiceHost Abrir(string host, string port)
        {
            ServiceHost servicio = new ServiceHost(typeof(KBpCajefWCF));
            servicio.AddServiceEndpoint(typeof(IKBpCajefWCF), new NetTcpBinding(SecurityMode.Transport), string.Format("net.tcp://{0}:{1}/IKBpCajefWCF", host, port));
            servicio.Open();
            return servicio;
        }

        static void Main(string[] args)
        {
            ServiceHost servicio = Abrir(args[0], args[1]);
            Console.WriteLine("Escuchando en " + servicio.Description.Endpoints[0].Address + " (Enter termina)");
            // Sin consola (en segundo plano) corre hasta que lo terminen
            if (Console.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);
            servicio.Close();
        }

        static void Log(string operacion, params object[] args)
        {
            Console.WriteLine(operacion + "(" + string.Join(", ", args.Select(Texto)) + ")");
        }

        static string Texto(object valor)
        {
            object[] arr = valor as object[];
            return arr == null ? Convert.ToString(valor) : "[" + string.Join(", ", arr.Select(Texto)) + "]";
        }

        private void Proveedor(string operacion, string ProviderName)
        {
            if (string.IsNullOrEmpty(ProviderName))
                throw new FaultException(operacion + ": ProviderName vacio");
            if (!proveedores.Contains(ProviderName))
                proveedores.Add(ProviderName);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            Proveedor("AS_ApplyUpdates", ProviderName);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Log("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            Proveedor("AS_GetRecords", ProviderName);
            RecsOut = Params.Length;
            return CommandText;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Log("AS_DataRequest", ProviderName, Data);
            Proveedor("AS_DataRequest", ProviderName);
            return Data[0];
        }

        public object AS_GetProviderNames()
        {
            Log("AS_GetProviderNames");
            return string.Join(",", proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Log("AS_GetParams", ProviderName, OwnerData);
            Proveedor("AS_GetParams", ProviderName);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Log("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            Proveedor("AS_RowRequest", ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Proveedor("AS_Execute", ProviderName);
            Params = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pStError = "Usuario vacio: ingreso rechazado";
                return 1;
            }
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Log("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Log("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Log("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Log("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
