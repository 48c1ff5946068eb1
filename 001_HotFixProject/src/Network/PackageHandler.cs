using System;
using System.IO;
using SkillBridge.Message;

namespace Network
{
    /// <summary>
    /// 封包处理器
    /// 每个包为 4 字节小端长度 + protobuf 序列化的 NetMessage
    /// 
    /// Received bytes are accumulated, so a package split over several reads or several packages
    /// in one read are both handled; each complete package's Response goes to the dispatcher.
    /// </summary>
    public class PackageHandler<T>
    {
        private readonly T sender;
        private byte[] buffer = new byte[64 * 1024];
        private int length;

        public PackageHandler(T sender)
        {
            this.sender = sender;
        }

        /// <summary>
        /// 接收数据，解析出所有完整的包并派发
        /// </summary>
        public void ReceiveData(byte[] data, int offset, int count)
        {
            if (length + count > buffer.Length)
                Array.Resize(ref buffer, Math.Max(buffer.Length * 2, length + count));
            Buffer.BlockCopy(data, offset, buffer, length, count);
            length += count;

            int position = 0;
            while (length - position >= 4)
            {
                int size = BitConverter.ToInt32(buffer, position);
                //包还没收全，等下次数据
                if (length - position - 4 < size)
                    break;
                NetMessage message = ProtoBuf.Serializer.Deserialize<NetMessage>(new MemoryStream(buffer, position + 4, size));
                position += 4 + size;
                if (message.Response != null)
                    MessageDispatch<T>.Instance.Dispatch(sender, message.Response);
            }
            //剩余的半个包移到缓冲区开头
            Buffer.BlockCopy(buffer, position, buffer, 0, length - position);
            length -= position;
        }

        /// <summary>
        /// 打包：长度头 + 消息体
        /// </summary>
        public static byte[] PackMessage(NetMessage message)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                stream.Position = 4;
                ProtoBuf.Serializer.Serialize(stream, message);
                byte[] package = stream.ToArray();
                BitConverter.GetBytes(package.Length - 4).CopyTo(package, 0);
                return package;
            }
        }
    }
}
