/*
 * Keeps one TCP connection to the game server, guarded by a single lock so DoConnect and
 * SendMessage may run on other threads. DoConnect starts a non-blocking connect. Update, called
 * every physics frame, reports the finished connect through OnConnect, then reads whatever bytes
 * have arrived without blocking and feeds them to a PackageHandler that splits them into packages.
 * Send failures, read errors, a server close and CloseConnection all go through Close, which only
 * records the disconnect; Update raises OnDisconnect afterwards, and every event runs while the
 * lock is held.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using HotFix_Project;
using SkillBridge.Message;
using UnityEngine;

namespace Network
{
    /// <summary>
    /// 网络客户端
    /// 负责连接游戏服务器、收发消息
    /// 
    /// Connecting and sending may happen on any thread; OnConnect, OnDisconnect and every message
    /// handler are raised from Update, on the thread that calls it (Main.FixedUpdate).
    /// </summary>
    public class NetClient : Singleton<NetClient>
    {
        /// <summary>
        /// result is 0 on success, otherwise one of the NET_ERROR codes below or the code given to
        /// CloseConnection.
        /// </summary>
        public delegate void ConnectEventHandler(int result, string reason);
        public event ConnectEventHandler OnConnect;
        public event ConnectEventHandler OnDisconnect;

        //连接失败、发送失败、服务器断开或读取出错时的错误码
        private const int NET_ERROR_CONNECT = 1, NET_ERROR_SEND = 2, NET_ERROR_CLOSED = 3;

        private readonly object sync = new object();
        private readonly byte[] receiveBuffer = new byte[64 * 1024];
        private IPEndPoint address;
        private TcpClient client;
        private Task connectTask;
        private PackageHandler<object> packageHandler;
        //待在 Update 里触发的断线事件
        private bool disconnectPending;
        private int disconnectCode;
        private string disconnectReason;

        /// <summary>
        /// 正在连接：从 DoConnect 到 Update 报告连接结果为止
        /// </summary>
        public bool Connecting { get { return connectTask != null; } }

        /// <summary>
        /// Stays false until Update has reported the connect, so SendMessage drops anything sent
        /// before that, even if the socket is already up.
        /// </summary>
        public bool Connected { get { return connectTask == null && client != null && client.Connected; } }

        /// <summary>
        /// 设置服务器地址；环境变量 GAME_SERVER_IP 有值时替换 ip
        /// </summary>
        public void Init(string ip, int port)
        {
            string serverIp = Environment.GetEnvironmentVariable("GAME_SERVER_IP");
            // IPAddress.Parse accepts only a literal address, so a host name here or in
            // GAME_SERVER_IP throws FormatException.
            address = new IPEndPoint(IPAddress.Parse(string.IsNullOrEmpty(serverIp) ? ip : serverIp), port);
        }

        /// <summary>
        /// 异步连接服务器，address 为空时连接 Init 设置的地址；结果由 Update 通过 OnConnect 报告
        /// </summary>
        public void DoConnect(IPEndPoint address)
        {
            lock (sync)
            {
                // Replacing a client this way, together with clearing disconnectPending below,
                // means the old connection raises no OnDisconnect.
                if (client != null)
                    client.Close();
                client = new TcpClient();
                // A fresh handler per connection, so leftover bytes of a half-received package
                // never mix into the new stream.
                packageHandler = new PackageHandler<object>(this);
                disconnectPending = false;
                IPEndPoint target = address ?? this.address;
                connectTask = client.ConnectAsync(target.Address, target.Port);
            }
        }

        /// <summary>
        /// 发送消息；未连接时丢弃，发送失败按断线处理
        /// </summary>
        public void SendMessage(NetMessage message)
        {
            lock (sync)
            {
                if (!Connected)
                {
                    Debug.Log("NetClient.SendMessage: not connected");
                    return;
                }
                try
                {
                    client.Client.Send(PackageHandler<object>.PackMessage(message));
                }
                catch (Exception e)
                {
                    Close(NET_ERROR_SEND, e.Message);
                }
            }
        }

        /// <summary>
        /// 主动关闭连接，下一次 Update 以 code 触发 OnDisconnect
        /// </summary>
        public void CloseConnection(int code)
        {
            lock (sync)
            {
                Close(code, "连接已关闭");
            }
        }

        /// <summary>
        /// 每个物理帧调用：报告连接结果，读取已到达的数据并派发，报告断线
        /// </summary>
        public void Update()
        {
            lock (sync)
            {
                if (connectTask != null && connectTask.IsCompleted)
                {
                    Task task = connectTask;
                    // Cleared before the event, so each connect is reported once and a handler may
                    // call DoConnect again.
                    connectTask = null;
                    if (task.IsFaulted)
                    {
                        // A failed connect is dropped here directly rather than through Close, so
                        // only OnConnect fires for it.
                        client.Close();
                        client = null;
                        OnConnect?.Invoke(NET_ERROR_CONNECT, task.Exception.GetBaseException().Message);
                    }
                    else
                        OnConnect?.Invoke(0, "连接服务器成功");
                }

                // Poll also reports readable when the peer has closed; Receive then returns 0
                // bytes, which is treated as the server disconnecting.
                try
                {
                    //不阻塞：只在有数据（或对方已关闭）时读取
                    while (Connected && client.Client.Poll(0, SelectMode.SelectRead))
                    {
                        int count = client.Client.Receive(receiveBuffer);
                        if (count == 0)
                        {
                            Close(NET_ERROR_CLOSED, "服务器断开连接");
                            break;
                        }
                        packageHandler.ReceiveData(receiveBuffer, 0, count);
                    }
                }
                catch (SocketException e)
                {
                    // Only SocketException is caught; any other exception leaves Update.
                    Close(NET_ERROR_CLOSED, e.Message);
                }

                // Raised after the read loop, so packages read in this same call are handed on
                // before OnDisconnect.
                if (disconnectPending)
                {
                    disconnectPending = false;
                    OnDisconnect?.Invoke(disconnectCode, disconnectReason);
                }
            }
        }

        /// <summary>
        /// Caller must hold sync; a second call finds client null and changes nothing. Clearing
        /// connectTask means a close during connecting yields OnDisconnect and no OnConnect.
        /// </summary>
        private void Close(int code, string reason)
        {
            if (client == null)
                return;
            client.Close();
            client = null;
            connectTask = null;
            disconnectPending = true;
            disconnectCode = code;
            disconnectReason = reason;
        }
    }
}
