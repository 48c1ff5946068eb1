/*
 * Checks NetClient's framing and message dispatch against a real loopback socket. Connect opens a
 * listener on a free port, lets the client connect, keeps the accepted server socket and pumps the
 * client's Update until it reports a connection. Pack frames a response the way the client
 * expects, and Count subscribes a counter on the shared MessageDistributer under the type's name.
 * Each test writes raw bytes from the server side, then pumps until the counters move or five
 * seconds pass.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Network;
using SkillBridge.Message;
using Xunit;

namespace Tests
{
    /// <summary>
    /// NetClient against a local TcpListener: framing, dispatch by response property, disconnect.
    /// </summary>
    public class NetworkTests
    {
        // a client of its own: the game's boots subscribe their handlers on NetClient.Instance
        readonly NetClient client = new NetClient();

        /// <summary>Connects NetClient to a fresh listener on an ephemeral port; returns the server side.</summary>
        Socket Connect()
        {
            // Port 0 lets the system pick a free port, which is then read back from LocalEndpoint
            // and given to Init.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            client.Init("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            client.DoConnect(null);
            // AcceptSocket blocks until the client's connection arrives. Stopping the listener
            // afterwards leaves the accepted socket open.
            Socket server = listener.AcceptSocket();
            listener.Stop();
            Pump(() => client.Connected);
            return server;
        }

        void Pump(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            // The loop gives up after five seconds without throwing, so the assertion that follows
            // reports a condition that never held.
            while (!done() && watch.ElapsedMilliseconds < 5000)
            {
                client.Update();
                Thread.Sleep(5);
            }
        }

        static byte[] Pack(NetMessageResponse response) => PackageHandler.PackMessage(new NetMessage { Response = response });

        /// <summary>Subscribes a handler for message type T and returns its call count.</summary>
        static Func<int> Count<T>()
        {
            int count = 0;
            // Each call captures a fresh counter in its own closure, so handlers left subscribed
            // by earlier tests never change this test's count.
            MessageDistributer.Instance.Subscribe(typeof(T).Name, (sender, message) => count++);
            return () => count;
        }

        [Fact]
        public void ResponseSplitAcrossTwoWritesReachesSubscriberOnce()
        {
            var login = Count<UserLoginResponse>();
            using (Socket server = Connect())
            {
                byte[] data = Pack(new NetMessageResponse { userLogin = new UserLoginResponse() });
                // Only three bytes are sent at first, so the Update in between sees an incomplete
                // frame and must hold on to it.
                server.Send(data, 0, 3, SocketFlags.None);
                Thread.Sleep(50);
                client.Update();
                // The remaining bytes complete the frame, and the handler must run exactly once.
                server.Send(data, 3, data.Length - 3, SocketFlags.None);
                Pump(() => login() > 0);
                Assert.Equal(1, login());
            }
        }

        [Fact]
        public void TwoMessagesInOneWriteBothReachSubscribers()
        {
            var login = Count<UserLoginResponse>();
            var register = Count<UserRegisterResponse>();
            using (Socket server = Connect())
            {
                // Both frames arrive in a single write, so the client has to split them and
                // dispatch each.
                server.Send(Pack(new NetMessageResponse { userLogin = new UserLoginResponse() })
                    .Concat(Pack(new NetMessageResponse { userRegister = new UserRegisterResponse() })).ToArray());
                Pump(() => login() > 0 && register() > 0);
                Assert.Equal(1, login());
                Assert.Equal(1, register());
            }
        }

        [Fact]
        public void ResponseWithTwoPropertiesReachesBothSubscribers()
        {
            var login = Count<UserLoginResponse>();
            var register = Count<UserRegisterResponse>();
            using (Socket server = Connect())
            {
                // One response with two properties set must reach the subscribers of both types.
                server.Send(Pack(new NetMessageResponse { userLogin = new UserLoginResponse(), userRegister = new UserRegisterResponse() }));
                Pump(() => login() > 0 && register() > 0);
                Assert.Equal(1, login());
                Assert.Equal(1, register());
            }
        }

        [Fact]
        public void ServerClosingRaisesOnDisconnect()
        {
            int disconnects = 0;
            NetClient.ConnectEventHandler handler = (result, reason) => disconnects++;
            client.OnDisconnect += handler;
            try
            {
                // Closing the server side right after connecting lets the client see the end of
                // the stream.
                Connect().Close();
                Pump(() => disconnects > 0);
                Assert.Equal(1, disconnects);
                Assert.False(client.Connected);
            }
            finally
            {
                // The handler is removed in finally, so it is detached even when an assertion
                // throws.
                client.OnDisconnect -= handler;
            }
        }
    }
}
