// Plain stand-in for the game server, written for this project: accepts TCP clients, gives each
// its own Session, and dispatches every non-null property of a request to the handler method in
// Handlers whose second parameter has that property's type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using SkillBridge.Message;

namespace GameServer
{
    public class Server
    {
        //handler methods: static void X(Session s, TRequest req, NetMessageResponse res)
        static readonly Dictionary<Type, MethodInfo> handlers = typeof(Handlers)
            .GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(m => m.GetParameters().Length == 3 && m.GetParameters()[0].ParameterType == typeof(Session))
            .ToDictionary(m => m.GetParameters()[1].ParameterType);

        public readonly State State = new State();
        internal readonly List<Session> Sessions = new List<Session>();
        TcpListener listener;

        /// <summary>The port listened on (the real one when Start was given 0).</summary>
        public int Port { get; private set; }

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer.Accept" }.Start();
        }

        public void Stop()
        {
            listener?.Stop();
            DropAll();
        }

        /// <summary>Closes every client connection; accounts and characters are kept.</summary>
        public void DropAll()
        {
            Session[] all;
            lock (Sessions) all = Sessions.ToArray();
            foreach (var s in all) s.Close();
        }

        void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    var session = new Session(this, listener.AcceptTcpClient());
                    lock (Sessions) Sessions.Add(session);
                    session.Start();
                }
            }
            catch (Exception) { } //listener stopped
        }

        internal void Remove(Session s) { lock (Sessions) Sessions.Remove(s); }

        /// <summary>Runs the handlers of one request (or of an answer a client sends in the Response slot),
        /// then sends the response and the queued pushes.</summary>
        internal void Handle(Session session, object request)
        {
            var response = new NetMessageResponse();
            lock (State)
            {
                foreach (var p in request.GetType().GetProperties())
                {
                    object value = p.GetValue(request, null);
                    if (value == null) continue;
                    if (handlers.TryGetValue(p.PropertyType, out MethodInfo m))
                    {
                        try { m.Invoke(null, new object[] { session, value, response }); }
                        catch (TargetInvocationException e) { Console.WriteLine("GameServer: " + p.Name + ": " + e.InnerException); }
                    }
                    else
                        Console.WriteLine("GameServer: no handler for " + p.Name);
                }
                //sent inside the lock so shared state is not serialized while another session changes it
                if (typeof(NetMessageResponse).GetProperties().Any(p => p.GetValue(response, null) != null))
                    session.Send(response);
                foreach (var push in session.TakePushes()) session.Send(push);
            }
        }
    }
}
