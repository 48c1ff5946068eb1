// Plain stand-in for the game server, written for this project: one client connection, framed as
// the client's PackageHandler does (4-byte little-endian length + protobuf-net NetMessage), with
// the account and character it has logged in and entered with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using SkillBridge.Message;

namespace GameServer
{
    public class Session
    {
        public readonly Server Server;
        public Account Account;
        public NCharacterInfo Character;
        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly List<NetMessageResponse> pushes = new List<NetMessageResponse>();

        internal Session(Server server, TcpClient client)
        {
            Server = server;
            this.client = client;
            stream = client.GetStream();
        }

        internal void Start() => new Thread(ReadLoop) { IsBackground = true, Name = "GameServer.Session" }.Start();

        /// <summary>Queues a push sent to this client after the response of the current request.</summary>
        public void Push(NetMessageResponse push) { lock (pushes) pushes.Add(push); }

        internal List<NetMessageResponse> TakePushes()
        {
            lock (pushes) { var list = new List<NetMessageResponse>(pushes); pushes.Clear(); return list; }
        }

        public void Send(NetMessageResponse response)
        {
            using (var ms = new MemoryStream())
            {
                ms.Position = 4;
                ProtoBuf.Serializer.Serialize(ms, new NetMessage { Response = response });
                byte[] package = ms.ToArray();
                BitConverter.GetBytes(package.Length - 4).CopyTo(package, 0);
                try { lock (stream) stream.Write(package, 0, package.Length); }
                catch (Exception) { Close(); }
            }
        }

        public void Close()
        {
            try { client.Client.Shutdown(SocketShutdown.Both); } catch (Exception) { }
            client.Close();
            Server.Remove(this);
        }

        void ReadLoop()
        {
            byte[] header = new byte[4];
            try
            {
                while (ReadExactly(header))
                {
                    byte[] body = new byte[BitConverter.ToInt32(header, 0)];
                    if (!ReadExactly(body)) break;
                    var message = ProtoBuf.Serializer.Deserialize<NetMessage>(new MemoryStream(body));
                    if (message.Request != null) Server.Handle(this, message.Request);
                    if (message.Response != null) Server.Handle(this, message.Response);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException || e is ThreadAbortException) { }
            catch (Exception e) { Console.WriteLine("GameServer: " + e); }
            Close();
        }

        bool ReadExactly(byte[] buffer)
        {
            for (int read = 0; read < buffer.Length;)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0) return false;
                read += n;
            }
            return true;
        }
    }
}
