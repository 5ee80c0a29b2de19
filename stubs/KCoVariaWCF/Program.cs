// Stand-in for the Kactus application server: a plain, in-memory implementation of the
// IKCoVariaWCF contract (Reference.cs), hosted by Mono's ServiceHost at
// net.tcp://localhost:PORT/KCoVariaWCF so that KCoVaria can be run and tested here.
// Run: mono stubs/KCoVariaWCF/bin/Debug/net48/KCoVariaWCF.exe PORT
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using System.Xml;
using KCoVariaBD.ServiceReference;

namespace KCoVariaWCF
{
    public class KCoVariaWCF : IKCoVariaWCF
    {
        static readonly ConcurrentDictionary<string, object> Packets = new ConcurrentDictionary<string, object>();
        static readonly ConcurrentDictionary<string, object> Params = new ConcurrentDictionary<string, object>();

        static string Show(object value)
        {
            var array = value as Array;
            if (array != null) return "[" + string.Join(",", array.Cast<object>().Select(Show)) + "]";
            return value == null ? "null" : value.ToString();
        }

        static void Log(string operation, params object[] inputs)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", inputs.Select(Show)) + ")");
        }

        // 1 and the error text when the first item is missing or empty; else 0, and the data echoed.
        static int EchoUnlessFirstEmpty(object[] pDataIN, out object[] pDataOUT, out string pStError, string error)
        {
            bool empty = pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string);
            pDataOUT = pDataIN;
            pStError = empty ? error : "";
            return empty ? 1 : 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            Packets[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Log("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            object packet;
            if (!Packets.TryGetValue(ProviderName, out packet))
                throw new FaultException("Proveedor desconocido: " + ProviderName);
            RecsOut = 1;
            return packet;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Log("AS_DataRequest", ProviderName, Data);
            return Data;
        }

        public object AS_GetProviderNames()
        {
            Log("AS_GetProviderNames");
            return string.Join(",", Packets.Keys.OrderBy(name => name));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Log("AS_GetParams", ProviderName);
            object stored;
            return Params.TryGetValue(ProviderName, out stored) ? stored : null;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Log("AS_RowRequest", ProviderName, Row, RequestType);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log("AS_Execute", ProviderName, CommandText, Params);
            KCoVariaWCF.Params[ProviderName] = Params;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", (object)pDataIN);
            return EchoUnlessFirstEmpty(pDataIN, out pDataOUT, out pStError, "Usuario no informado");
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic", (object)pDataIN);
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
            pDataOUT = pArrPrograma.Select(code => (object)("/kactus/programas/" + code + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Log("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("EjecutarSQL", (object)pDataIN);
            return EchoUnlessFirstEmpty(pDataIN, out pDataOUT, out pStError, "Sentencia SQL vacia");
        }
    }

    // Mono ignores [ServiceKnownType] on synchronous operations: add object[] to the known types here.
    class KnownArrays : DataContractSerializerOperationBehavior
    {
        public KnownArrays(OperationDescription operation) : base(operation) { }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, new List<Type>(knownTypes) { typeof(object[]) });
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, new List<Type>(knownTypes) { typeof(object[]) });
        }
    }

    // Mono's own fault reply has no RelatesTo header and never reaches a .NET client: build it here.
    class Faults : IServiceBehavior, IErrorHandler
    {
        public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters) { }

        public void Validate(ServiceDescription description, ServiceHostBase host) { }

        public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
        {
            foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
                dispatcher.ErrorHandlers.Add(this);
        }

        public bool HandleError(Exception error)
        {
            return true;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            var exception = error as FaultException ?? new FaultException(error.Message);
            fault = Message.CreateMessage(version, MessageFault.CreateFault(new FaultCode("Sender"), exception.Reason), exception.Action);
            fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            var host = new ServiceHost(typeof(KCoVariaWCF));
            var endpoint = host.AddServiceEndpoint(typeof(IKCoVariaWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + args[0] + "/KCoVariaWCF");
            foreach (var operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownArrays(operation));
            }
            host.Description.Behaviors.Add(new Faults());
            host.Open();
            Console.WriteLine("KCoVariaWCF escuchando en " + endpoint.Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
